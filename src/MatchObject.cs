/*
 * Static hooks for one kind of tile. Only clearing and redrawing do any work; creation, upgrade,
 * turn end and activation are empty.
 */
using UnityEngine;

public class MatchObject
{
    /// <summary>
    /// Init match object
    /// </summary>
    public static void OnCreated(Tile tile)
    {
    }

    /// <returns>Time</returns>
    public static float TransformProcess(Tile tile)
    {
        // Fixed transform duration in seconds; no animation is started here.
        return 0.2f;
    }

    public static void OnUpgrade(Tile tile)
    {
    }

    public static void OnTurnEnded(Tile tile)
    {
    }

    /// <returns>Time</returns>
    public static float OnClear(Tile tile)
    {
        // Shrinks the tile to zero, spawns its color effect and plays the match sound over 0.3
        // seconds. The same value is returned so callers can wait for it.
        float time = 0.3f;

        LeanTween.scale(tile.gameObject, Vector3.zero, time).setLoopOnce();

        GamePlayController.gamePlayController.effectControll.CreateEffectTileColor(tile);

        SoundController.sound.MatchSwap(time);

        return time;
    }

    public static void UpdateGraphic(Tile tile)
    {
		// Restores full scale, undoing the shrink from OnClear, before the main sprite is set.
		tile.gameObject.transform.localScale = Vector3.one;

		GamePlayController.gamePlayController.mapController.tileSpawner.SetTileMainRender(tile, null);
    }

    public static void Activate(Grid grid, Tile tile)
    {

    }
}
