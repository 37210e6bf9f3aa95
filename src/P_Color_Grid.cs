/// <summary>
/// Value type: a copy carries its own row, column and color, so edits to a copy stay local.
/// </summary>
public struct P_Color_Grid
{
    /// <summary>
    ///  颜色格子所在行
    /// </summary>
    public int row_Color_Grid;
    
    /// <summary>
    ///  颜色格子所在列
    /// </summary>
    public int column_Color_Grid;
    

    /// <summary>
    ///  颜色格子颜色
    /// </summary>
    public string color_Color_Grid;
}
