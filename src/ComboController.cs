using Spine.Unity;
using UnityEngine;

/// <summary>
/// Runs a booster on the grid it was dropped on: BREAKER blasts like a bomb breaker,
/// COLUMN_BREAKER clears the column and ROW_BREAKER the row, each with the grid's own tile.
/// </summary>
public class ComboController
{
    /// <summary>
    /// Time the breaker effects take before the booster's sprite returns.
    /// </summary>
    private static float comboTime = 0.6f;

    /// <summary>
    /// False, and nothing happens, when the grid holds no tile that can be cleared now.
    /// </summary>
    public static bool ActiveCombo(Booster.BoosterType type, Grid grid, SkeletonAnimation skeleton, ref float delayTimeToReturn)
    {
        if (grid == null || grid.gridData.gridType == GridData.GridType.NULL_GRID)
        {
            return false;
        }
        Tile tile = grid.GetTile();
        if (tile == null || tile.isMoving || tile.isOnClearingProcess)
        {
            return false;
        }

        if (skeleton != null)
        {
            skeleton.transform.position = grid.transform.position;
            skeleton.AnimationState.SetAnimation(0, "animation", false);
        }

        // The breakers read the colour of the grid's tile, so it is cleared last.
        switch (type)
        {
            case Booster.BoosterType.BREAKER:
                BombBreaker.Activate(grid);
                break;
            case Booster.BoosterType.COLUMN_BREAKER:
                ColumnBreaker.Activate(grid);
                break;
            case Booster.BoosterType.ROW_BREAKER:
                ActivateRow(grid);
                break;
        }
        GamePlayController.gamePlayController.mapController.ExecuteTile(tile, grid, false, false);

        delayTimeToReturn = comboTime;
        return true;
    }

    private static void ActivateRow(Grid grid)
    {
        int left = ClearLine(grid, Grid.Direction.LEFT);
        int right = ClearLine(grid, Grid.Direction.RIGHT);
        // Both beams take the longer side plus the grid's own cell.
        int length = Mathf.Max(left, right) + 1;
        GamePlayController.gamePlayController.effectControll.CreateEffectRowBreaker(grid, length, 1, true);
        GamePlayController.gamePlayController.effectControll.CreateEffectRowBreaker(grid, length, 1, false);
        SoundController.sound.ExplodeThunder(0.3f);
    }

    /// <summary>
    /// Clears every tile from the grid to the board's edge in one direction, stepping over null
    /// grids; returns the number of grids walked.
    /// </summary>
    private static int ClearLine(Grid grid, Grid.Direction direction)
    {
        int count = 0;
        for (Grid next = grid.GetGridInDir(direction); next != null; next = next.GetGridInDir(direction))
        {
            count++;
            Tile tile = next.GetTile();
            if (next.gridData.gridType == GridData.GridType.NULL_GRID || tile == null || tile.isMoving || tile.isOnClearingProcess)
            {
                continue;
            }
            GamePlayController.gamePlayController.mapController.ExecuteTile(tile, next, false, false);
            // Colour sugar counts the blast in the colour of the dropped-on tile.
            if (tile.tileData.tileModifierType == TileData.TileModifierType.color)
            {
                tile.tileData.data--;
                tile.UpdateTileDisplay(grid.GetTile().tileData.tileColor.ToString());
            }
        }
        return count;
    }
}
