/*
 * Thin static wrappers that pass objects and JSON strings straight to LitJson's JsonMapper.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// Json解析
/// 序列化对象 LitJson.JsonMapper.ToJson
/// </summary>
public static class JsonHelper
{
    public static string ToJson(object o)
    {
        return LitJson.JsonMapper.ToJson(o);
    }

    public static T ToObject<T>(string jsons)
    {
        return LitJson.JsonMapper.ToObject<T>(jsons);
    }
}
