 

/// <summary>
/// Both ends are separate row and column ints; a default instance has every coordinate at 0 and a
/// null type.
/// </summary>
public struct P_Conveyor_Belt
{
    /// <summary>
    /// 传送类型
    /// </summary>
    public string type_Conveyor_Belt;

    /// <summary>
    /// 目标终点列
    /// </summary>
    public int to_column;

    /// <summary>
    /// 目标起点列
    /// </summary>
    public int from_column;

    /// <summary>
    /// 目标终点行
    /// </summary>
    public int to_row;

    /// <summary>
    /// 目标起点行
    /// </summary>
    public int from_row;
}
