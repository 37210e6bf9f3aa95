using UnityEngine;

/// <summary>
/// Server time in Unix seconds: the last value Set, going on with the engine clock since then.
/// </summary>
public static class ServerTimeTool
{
    static long serverTime;
    static float setAt;

    public static void Set(long unixSeconds)
    {
        serverTime = unixSeconds;
        setAt = Time.realtimeSinceStartup;
    }

    public static int ServerTimeSpanSecondsInt32
    {
        get { return (int)(serverTime + (long)(Time.realtimeSinceStartup - setAt)); }
    }
}
