/// <summary>
/// Portal record with a row, a type string and two integer endpoint fields.
/// </summary>
public struct P_Portal
{
    public int row;
    //起点
    public int colum;

    //终点
    public int data;

    public string type;
}
