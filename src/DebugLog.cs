/// <summary>
/// Wraps text in Unity rich-text color tags and sends it to the Unity console. Each color helper
/// builds an opening tag, the text and End in that order. The constants give callers ready-made
/// opening tags for their own messages. Log, LogWarning and LogError pass text through untouched at
/// the matching severity.
/// </summary>
public class DebugLog
{
    /// <summary>
    /// Every helper appends this after the text, so each opening tag here must be a color tag for
    /// it to close.
    /// </summary>
    public const string End = "</color>";
    public const string HttpRequest = "<color=#00C4FDFF>";
    public const string HttpResponse = "<color=#8D6DFFFF>";
    public const string HttpWarning = "<color=yellow>";
    public const string HttpError = "<color=orange>";
    public const string SkillzRe = "<color=#F5D9FEFF>";
    public const string Deposit = "<color=purple>";
    /// <summary>
    /// Same tag values as HttpWarning and HttpError.
    /// </summary>
    public const string DepositWarning = "<color=yellow>";
    public const string DepositError = "<color=orange>";
    public static void Red(string text)
    {
        UnityEngine.Debug.Log("<color=red>" + text + End);
    }

    public static void Yellow(string text)
    {
        UnityEngine.Debug.Log("<color=yellow>" + text + End);
    }

    public static void Green(string text)
    {
        UnityEngine.Debug.Log("<color=green>" + text + End);
    }

    public static void Blue(string text)
    {
        UnityEngine.Debug.Log("<color=blue>" + text + End);
    }
    
    public static void Orange(string text)
    {
        UnityEngine.Debug.Log("<color=orange>" + text + End);
    }

    /// <summary>
    /// Reuses the Deposit constant, so changing Deposit also changes the color Purple prints in.
    /// </summary>
    public static void Purple(string text)
    {
        UnityEngine.Debug.Log(Deposit + text + End);
    }

    public static void Black(string text)
    {
        UnityEngine.Debug.Log("<color=black>" + text + End);
    }

    public static void Grey(string text)
    {
        UnityEngine.Debug.Log("<color=grey>" + text + End);
    }

    public static void Log(string text)
    {
        UnityEngine.Debug.Log(text);
    }

    public static void LogWarning(string text)
    {
        UnityEngine.Debug.LogWarning(text);
    }
    public static void LogError(string text)
    {
        UnityEngine.Debug.LogError(text);
    }
}
