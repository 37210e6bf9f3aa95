 

/// <summary>
/// data_Object is an int lifetime while type, color and modifier are strings. A default instance
/// sits at row 0, column 0.
/// </summary>
public struct P_Object
{
    /// <summary>
    /// 物体类型
    /// </summary>
    public string type_Object;

    /// <summary>
    /// 物体颜色
    /// </summary>
    public string color_Object;

    /// <summary>
    /// 物体生命周期
    /// </summary>
    public int data_Object;

    /// <summary>
    /// 修饰器类型
    /// </summary>
    public string modifierType_Object;

    /// <summary>
    /// 物体所在行
    /// </summary>
    public int row_Object;

    /// <summary>
    /// 物体所在列
    /// </summary>
    public int col_Object;
}
