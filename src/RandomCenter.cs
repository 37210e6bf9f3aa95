/// <summary>
/// Shared random source, used through CSingleton&lt;RandomCenter&gt;.
/// </summary>
public class RandomCenter
{
    /// <summary>
    /// An int from min to max, max excluded.
    /// </summary>
    public int GetIntRange(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }
}
