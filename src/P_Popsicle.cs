/// <summary>
/// data_Popsicle is a count kept as a string, so it must be parsed before arithmetic.
/// </summary>
public struct P_Popsicle
{
    /// <summary>
    /// 冰冻物体列
    /// </summary>
    public int col_Popsicle;

    /// <summary>
    /// 冰冻物体行
    /// </summary>
    public int row_Popsicle;

    /// <summary>
    /// 冰冻物体引用次数
    /// </summary>
    public string data_Popsicle;

    /// <summary>
    /// 冰冻物体类型
    /// </summary>
    public string type_Popsicle;
}
