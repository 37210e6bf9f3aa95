 

/// <summary>
/// Level goal entry: a target count plus type, object type and color strings.
/// </summary>
public struct P_Goal_Object
{
    /// <summary>
    /// 目标数量
    /// </summary>
    public int value_Goal_Object;

    public string type_Goal_Object;
    public string object_type_Goal_Object;
    public string color_Goal_Object;
}
