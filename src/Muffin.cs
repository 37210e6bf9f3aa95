/*
 * Graphic helpers for one kind of tile: reset and redraw it, or shrink it away with a type effect.
 */
using UnityEngine;

public class Muffin
{
    public static void UpdateGraphic(Tile tile)
    {
        // Reset scale
		tile.gameObject.transform.localScale = Vector3.one;
        // Load main sprite
        GamePlayController.gamePlayController.mapController.tileSpawner.SetTileMainRender(tile, null);
    }

    public static void HandleEffectYollowData(Tile tile)
    {
        // Shrinks the tile over 0.2 seconds but returns no duration, so the caller cannot read how
        // long it takes.
        LeanTween.scale(tile.gameObject, Vector3.zero, 0.2f);
		GamePlayController.gamePlayController.effectControll.CreateEffectTileType(tile);

    }
}
