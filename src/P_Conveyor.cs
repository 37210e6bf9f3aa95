/// <summary>
/// data_Conveyor holds the base rotation as a string, so callers must parse it before use.
/// </summary>
public struct P_Conveyor
{
    /// <summary>
    ///  传送带行
    /// </summary>
    public int row_Conveyor;

    /// <summary>
    /// 传送带列
    /// </summary>
    public int column_Conveyor;

    /// <summary>
    /// 传送带旋转基础角度
    /// </summary>
    public string data_Conveyor;

    /// <summary>
    /// 传送带类型
    /// </summary>
    public string type_Conveyor;
}
