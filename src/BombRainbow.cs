/*
 * Static handlers for a bomb tile kind that clears only the grids directly next to it, in the
 * directions listed in DIRECTIONS_TILE_CLEAR_AFFECTING. Unlike the breaker, it has no pulse to
 * cancel when cleared and spawns no clear effect. It also hides its enhance render when redrawn.
 */
using UnityEngine;

public class BombRainbow
{
    #region LifeCycles

    public static void OnCreated(Tile tile)
    {

    }

    public static float TransformProcess(Tile tile)
    {
        return 0.2f;
    }

    public static void OnUpgrade(Tile tile)
    {

    }

    public static void OnTurnEnded(Tile tile)
    {

    }

    /// <summary>
    /// Returns the 0.3 second shrink time so the caller can wait before going on.
    /// </summary>
    public static float OnClear(Tile tile)
    {
        tile.ExtraCount();

        float clearTime = 0.3f;

        LeanTween.scale(tile.gameObject, Vector3.zero, clearTime);

        return clearTime;
    }
    #endregion

    #region Graphics

    public static void UpdateGraphic(Tile tile)
    {
        tile.gameObject.transform.localScale = Vector3.one;

        GamePlayController.gamePlayController.mapController.tileSpawner.SetTileMainRender(tile, null);

        tile.SetEnableSpriteRender(tile.enhanceRender, false);
    }
    #endregion

    #region Set And Activate

    /// <summary>
    /// Each direction reaches one grid only. Null and NULL_GRID neighbours are skipped before
    /// ExecuteTile, as are tiles that are moving or already clearing.
    /// </summary>
    public static void Activate(Grid grid)
    {
        for (int i = 0; i < GameConstants.DIRECTIONS_TILE_CLEAR_AFFECTING.Count; i++)
        {
            Grid nextGrid = grid.GetGridInDir(GameConstants.DIRECTIONS_TILE_CLEAR_AFFECTING[i]);

            if (nextGrid != null && nextGrid.gridData.gridType != GridData.GridType.NULL_GRID)
            {
                Tile tile = nextGrid.GetTile();
                if (tile != null && !tile.isMoving && !tile.isOnClearingProcess)
                {
                    GamePlayController.gamePlayController.mapController.ExecuteTile(tile, nextGrid, false, false);
                }
            }
        }
        GamePlayController.gamePlayController.effectControll.CreateBombRainBow(grid, 0.4f, 45f);
    }
    #endregion
}
