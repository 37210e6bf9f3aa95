using System.Collections;
using UnityEngine;

/// <summary>
/// Boss battle: the orders are the boss's health. A cleared goal flies to the boss and counts its
/// order down when it lands.
/// </summary>
public class BossScript : LoadModeGame
{
    /// <summary>
    /// Flight time of a cleared goal to the boss.
    /// </summary>
    public float timeHit = 0.35f;

    public IEnumerator HandleEffectGoal(string key, Tile tile)
    {
        yield return new WaitForSeconds(timeHit);
        CheckHaveOrder(key, tile);
    }
}
