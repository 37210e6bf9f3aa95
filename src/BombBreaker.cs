/*
 * Static handlers for a bomb tile kind that clears runs of tiles in fixed directions. Each handler
 * works on the tile or grid the caller passes in and keeps no state of its own. UpdateGraphic
 * starts an endless pulse on the main render, and OnClear cancels that pulse before shrinking the
 * tile. Activate sends every tile it reaches to the map controller's ExecuteTile, then plays the
 * blast effect and sound.
 */
using UnityEngine;

public class BombBreaker
{
    #region LifeCycles

    public static void OnCreated(Tile tile)
    {

    }

    /// <summary>
    /// Returns a fixed 0.2 seconds whatever the tile.
    /// </summary>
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
    /// Returns the 0.3 second shrink time so the caller can wait for the animation. The pulse tween
    /// is cancelled first so it cannot keep rescaling the main render while the tile shrinks.
    /// </summary>
    public static float OnClear(Tile tile)
    {
        tile.ExtraCount();

        float clearTime = 0.3f;

        LeanTween.cancel(tile.mainRender.gameObject);

        LeanTween.scale(tile.gameObject, Vector3.zero, clearTime);

        GamePlayController.gamePlayController.effectControll.CreateEffectTileColor(tile);

        return clearTime;
    }

    #endregion

    #region Graphics

    public static void UpdateGraphic(Tile tile)
    {
        tile.gameObject.transform.localScale = Vector3.one;
        GamePlayController.gamePlayController.mapController.tileSpawner.SetTileMainRender(tile, null);

        LeanTween.scale(tile.mainRender.gameObject, new Vector3(1.05f, 1.05f, 1f), 0.5f).setLoopPingPong().setRepeat(-1);
    }

    #endregion

    #region Set And Activate

    /// <summary>
    /// Starts at the neighbour in each direction and walks the matching count from
    /// NUMBER_TILE_CLEAR_BOMB. With a count of 2 it reaches the neighbour and the grid beyond it. A
    /// NULL_GRID cell is passed over but still uses up a step, and a null grid ends that direction.
    /// Tiles that are moving or already clearing are skipped.
    /// </summary>
    public static void Activate(Grid grid)
    {
        for (int i = 0; i < GameConstants.DIRECTIONS_TILE_CLEAR_BOMB.Count; i++)
        {
            Grid nextGrid = grid.GetGridInDir(GameConstants.DIRECTIONS_TILE_CLEAR_BOMB[i]);

            for (int j = 0; j < GameConstants.NUMBER_TILE_CLEAR_BOMB[i]; ++j)
            {
                if (nextGrid != null)
                {
                    if (nextGrid.gridData.gridType != GridData.GridType.NULL_GRID)
                    {
                        Tile tile = nextGrid.GetTile();
                        if (tile != null && !tile.isMoving && !tile.isOnClearingProcess)
                        {
                            GamePlayController.gamePlayController.mapController.ExecuteTile(tile, nextGrid, false, false);

                            // Color-modifier tiles also lose one from data and are redrawn using
                            // the color of the tile on the activating grid.
                            if (tile.tileData.tileModifierType == TileData.TileModifierType.color)
                            {
                                tile.tileData.data--;

                                tile.UpdateTileDisplay(grid.GetTile().tileData.tileColor.ToString());
                            }
                        }
                    }

                    nextGrid = nextGrid.GetGridInDir(GameConstants.DIRECTIONS_TILE_CLEAR_BOMB[i]);
                }
            }
        }
        GamePlayController.gamePlayController.effectControll.CreateEffectBombBreaker(grid, 0.5f);

        SoundController.sound.ExplodeBoom(0.3f);
    }

    #endregion
}
