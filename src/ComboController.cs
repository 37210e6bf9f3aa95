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
    private const float COMBO_TIME = 0.6f;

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
            GamePlayController.gamePlayController.mapController.ClearRow(grid);
            break;
        }
        GamePlayController.gamePlayController.mapController.ExecuteTile(tile, grid, false, false);

        delayTimeToReturn = COMBO_TIME;
        return true;
    }
}
