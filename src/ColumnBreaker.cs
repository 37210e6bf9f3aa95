/*
 * Static hooks for a column-clearing tile: creation, upgrade and turn-end hooks do nothing, and
 * transform reports a fixed 0.2 second delay. Activate walks outward from a grid along each
 * direction in the column list, executes tiles it meets, then sizes the beam effect by the longer
 * walk.
 */
using DG.Tweening;
using UnityEngine;

public class ColumnBreaker
{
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

	public static float OnClear(Tile tile)
	{
		tile.ExtraCount();
		float delay = 0.3f;
		// Shrinks the tile to zero over the returned delay so callers can wait for the shrink to
		// finish.
		LeanTween.scale(tile.gameObject, Vector3.zero, delay);
		GamePlayController.gamePlayController.effectControll.CreateEffectTileColor(tile);
		return delay;
	}

	public static void UpdateGraphic(Tile tile)
	{
		// Restores the full scale that the clear tween shrank to zero.
		tile.gameObject.transform.localScale = Vector3.one;
		GamePlayController.gamePlayController.mapController.tileSpawner.SetTileMainRender(tile);
		tile.SetEnableSpriteRender(tile.enhanceRender, false);
	}

	public static void Activate(Grid grid, bool showEffect = true, int scale = 1)
	{
		int totalTileAffect = 0;
		int firstDir = 0;
		int secondDir = 0;
		for (int i = 0; i < GameConstants.DIRECTIONS_TILE_CLEAR_COLUMN.Count; i++)
		{
			Grid nextGrid = grid.GetGridInDir(GameConstants.DIRECTIONS_TILE_CLEAR_COLUMN[i]);
			while (nextGrid != null)
			{
				totalTileAffect++;
				// Counts grids stepped, including null ones, and stops after ten per direction.
				if (totalTileAffect > 10)
				{
					Debug.Log("Out of map");
					break;
				}
				if (nextGrid.gridData.gridType != GridData.GridType.NULL_GRID)
				{
					Tile tile = nextGrid.GetTile();
					// Moving tiles and tiles already being cleared are skipped so they are not
					// executed twice.
					if (tile != null && ! tile.isMoving && !tile.isOnClearingProcess)
					{
						GamePlayController.gamePlayController.mapController.ExecuteTile(tile, nextGrid, false, false);
						if (tile.tileData.tileModifierType == TileData.TileModifierType.color)
						{			
							tile.tileData.data--;
							// Reads the origin grid's tile, so the activating tile must still be
							// on it here.
							tile.UpdateTileDisplay(grid.GetTile().tileData.tileColor.ToString());
						}
					}
				}
				nextGrid = nextGrid.GetGridInDir(GameConstants.DIRECTIONS_TILE_CLEAR_COLUMN[i]);
			}
			// Index 0 fills firstDir and every later index overwrites secondDir.
			if(i == 0)
            {
				firstDir = totalTileAffect;
            }
			else
            {
				secondDir = totalTileAffect;
            }
			totalTileAffect = 0;
		}
		if (showEffect)
		{
			// The length adds one for the origin grid, and ties use secondDir; with 3 grids one
			// way and 5 the other, both beams get length 6.
			if (firstDir > secondDir)
			{
				GamePlayController.gamePlayController.effectControll.CreateEffectColumnBreaker(grid, firstDir + 1, scale, true, -90f);
				GamePlayController.gamePlayController.effectControll.CreateEffectColumnBreaker(grid, firstDir + 1, scale, false, -90f);
			}
			else
			{
				GamePlayController.gamePlayController.effectControll.CreateEffectColumnBreaker(grid, secondDir + 1, scale, true, -90f);
				GamePlayController.gamePlayController.effectControll.CreateEffectColumnBreaker(grid, secondDir + 1, scale, false, -90f);
			}
		}
		SoundController.sound.ExplodeThunder(0.3f);
	}
}
