using UnityEngine;

/// <summary>
/// Combined specials that reach the whole board.
/// </summary>
public class CombineBooster
{
    /// <summary>
    /// The magic bomb: every tile on the board that is not moving or already clearing is cleared.
    /// </summary>
    public static void MagicXMagic(MapController mapController)
    {
        foreach (Grid grid in mapController.gridList)
        {
            if (grid.gridData.gridType == GridData.GridType.NULL_GRID)
            {
                continue;
            }
            Tile tile = grid.GetTile();
            if (tile != null && !tile.isMoving && !tile.isOnClearingProcess)
            {
                mapController.ExecuteTile(tile, grid, false, false);
            }
        }
        SoundController.sound.ExplodeBoom(0.3f);
    }
}
