using UnityEngine;

public class GameManager : MonoBehaviour
{
    public enum GameMode
    {
        CLASSIC,
        BOSS_BATTLE
    }

    // Set from the level's mode when the map loads.
    public static GameMode gameMode = GameMode.CLASSIC;
}
