/*
 * Creates match-3 tiles, gives them level data and sprites, shuffles the board, and animates
 * refilling and falling on the grid map. CreateNewTile and ReSetTileData copy a level object's
 * data, resolve its color through GetRandomTileColor, then draw it with SetTileMainRender and
 * SetTileEnhanceRender. InitProcessData must run before SpawnTiles or ShrinkTiles, because it
 * builds the scratch lists and computes startedIndexList and indexList from mapController.gridList
 * and gravitationDirection. SpawnTiles drops new tiles in from spawner grids, and ShrinkTiles
 * pulls existing tiles into gaps, straight or diagonally. ResetBoard reshuffles until
 * CheckInitialMatch accepts the board or 200 retries run out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TileSpawner : MonoBehaviour
{
	public MapController mapController;

	public Tile tilePrefab;

	/// <summary>
	/// Indexed by (int)tileColor, as are the bomb, row, column and x breaker arrays below.
	/// </summary>
	public Sprite[] matchObjectSprite;

	public Sprite[] bombBreakerSprite;

	public Sprite[] rowBreakerSprite;

	public Sprite[] columnBreakerSprite;

	public Sprite[] xBreakerSprite;

	/// <summary>
	/// Indexed by sugar level, where level is data - 1 for positive data and 0 when data is 0.
	/// </summary>
	public Sprite[] sugarSprite;

	public Sprite[] waterMelon;

	/// <summary>
	/// Attached under a color-sugar tile's main render when its level is 4; sugar_C6 is used when
	/// the level is 5.
	/// </summary>
	public GameObject sugar_C5;

	public GameObject sugar_C6;

	/// <summary>
	/// Set to true by the first color sugar that clears, so later ones skip the burst effect and
	/// MagicBomb; this class only ever sets it to true.
	/// </summary>
	public bool isProcessMagicBoom;

	/// <summary>
	/// Collects watermelon_O tiles while isDone is false; the Contains check keeps each tile in the
	/// list once.
	/// </summary>
	public List<Tile> waterMelon_O_tile;

	public Sprite[] muffinSprite;

	/// <summary>
	/// Four sprites per color: the index is 4 * color + (level - 1).
	/// </summary>
	public Sprite[] fountainSprite;

	/// <summary>
	/// Entry 0 is drawn for coconut_1 and entry 1 for coconut_2.
	/// </summary>
	public Sprite[] coconutSprite;

	public Sprite[] cowSprite;

	public GameObject cowPrefab;

	public Sprite iceCageSprite;

	public Sprite beeSprite;

	public Sprite iceCubeSprite;

	public Sprite yogurtCupSprite;

	public Sprite yogurtSprite;

	public Sprite rainbowSprite;

	public Sprite magnetSprite;

	public Sprite xRainbowSprite;

	public Sprite bombRainbowSprite;

	/// <summary>
	/// Renderers whose shared material differs get this material back before a sprite is set.
	/// </summary>
	public Material defaultMaterial;

	/// <summary>
	/// While false, rendering a watermelon_O tile registers it in waterMelon_O_tile and decrements
	/// its data.
	/// </summary>
	public bool isDone;

	/// <summary>
	/// Guard that lets MagicBomb call CombineBooster.MagicXMagic only once.
	/// </summary>
	public bool magicxmagic;

	private bool oneTimeSugar_Color;

	public GameObject redeffect;

	public GameObject colorCircle;

	public GameObject starseffect;

	/// <summary>
	/// Pool for "random..." color names; each drawn color is removed, so different names get
	/// different colors until the pool runs out.
	/// </summary>
	public List<string> randomTileColorList = new List<string>();

	/// <summary>
	/// Remembers the color drawn for each random name, so every tile sharing that name gets the
	/// same color.
	/// </summary>
	public Dictionary<string, string> randomTileColorDict = new Dictionary<string, string>();

	/// <summary>
	/// Scratch list reused by SpawnTileAtGridPatch, ordered from the root grid against gravity
	/// toward the spawner.
	/// </summary>
	public List<Grid> processingGroup;

	/// <summary>
	/// gridList indices of the grids at the gravity end, one per fall line; SpawnTiles starts from
	/// these.
	/// </summary>
	public List<int> startedIndexList;

	/// <summary>
	/// Order in which ShrinkTiles visits grids.
	/// </summary>
	public List<int> indexList;

	/// <summary>
	/// Read only when the index lists are built, so a change takes effect on the next
	/// InitProcessData.
	/// </summary>
	public Grid.Direction gravitationDirection = Grid.Direction.BOTTOM;

	private List<Grid> predefinedGrids;

	/// <summary>
	/// Starting grids in this list are skipped by SpawnTiles.
	/// </summary>
	private List<Grid> ignoredGrids;

	/// <summary>
	/// Makes a bare tile at the origin with no parent or data; the caller must place and set it up.
	/// </summary>
	public Tile CreateNewTile()
	{
		GameObject tileObject = UnityEngine.Object.Instantiate(tilePrefab.gameObject, Vector3.zero, Quaternion.identity);
		if (tileObject != null)
		{
			return tileObject.GetComponent<Tile>();
		}
		return null;
	}

	/// <summary>
	/// Returns null when grid is null or the object has no type. The tile is parented to the grid's
	/// dynamicComponents, and its data is set before both render calls because they read tileData.
	/// </summary>
	public Tile CreateNewTile(Grid grid, P_Object pObject, Vector3 position)
	{
		if (grid != null && !string.IsNullOrEmpty(pObject.type_Object))
		{
			GameObject tileObject = UnityEngine.Object.Instantiate(tilePrefab.gameObject, position, Quaternion.identity);
			if (tileObject != null)
			{
				tileObject.transform.SetParent(grid.dynamicComponents);
				Tile tile = tileObject.GetComponent<Tile>();
				if (tile != null)
				{
					P_Object tileData = default(P_Object);
					tileData.row_Object = pObject.row_Object;
					tileData.col_Object = pObject.col_Object;
					tileData.type_Object = pObject.type_Object;
					tileData.modifierType_Object = pObject.modifierType_Object;
					tileData.data_Object = pObject.data_Object;
					// Resolves "any", empty and "random..." names to a concrete color, and passes
					// explicit colors through trimmed.
					tileData.color_Object = GetRandomTileColor(pObject.color_Object);
					tile.SetTileData(tileData);
					SetTileMainRender(tile);
					SetTileEnhanceRender(tile);
					return tile;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Resolution: an explicit name is returned trimmed (" red " gives "red"). Empty or "any" picks
	/// an independent random entry from Contance.LIST_COLOR. A name starting with "random" returns
	/// its stored color, or on first use draws one from randomTileColorList, removes it and stores
	/// it, so "random1" and "random2" differ. On an exception, such as an empty pool, the error is
	/// logged and an empty string is returned.
	/// </summary>
	public string GetRandomTileColor(string randomName = "")
	{
		string color = string.Empty;
		try
		{
			if (!string.IsNullOrEmpty(randomName))
			{
				randomName = randomName.Trim();
			}
			if (!string.IsNullOrEmpty(randomName) && !randomName.Equals("any") && !randomName.StartsWith("random"))
			{
				return randomName;
			}
			if (string.IsNullOrEmpty(randomName) || randomName.Equals("any"))
			{
				int colorIndex = UnityEngine.Random.Range(0, Contance.LIST_COLOR.Count);
				return Contance.LIST_COLOR[colorIndex].color;
			}
			if (randomTileColorDict.ContainsKey(randomName))
			{
				return randomTileColorDict[randomName];
			}
			int listIndex = UnityEngine.Random.Range(0, randomTileColorList.Count);
			color = randomTileColorList[listIndex];
			randomTileColorList.RemoveAt(listIndex);
			randomTileColorDict.Add(randomName, color);
			return color;
		}
		catch (Exception ex)
		{
			VGDebug.LogError(ex.Message);
			return color;
		}
	}

	/// <summary>
	/// Like CreateNewTile, but rewrites the data of the tile already on the grid and redraws it; it
	/// does nothing if the grid has no tile or the type is empty.
	/// </summary>
	public void ReSetTileData(Grid grid, P_Object pObject)
	{
		if (grid != null && grid.GetTile() != null && !string.IsNullOrEmpty(pObject.type_Object))
		{
			P_Object tileData = default(P_Object);
			tileData.row_Object = pObject.row_Object;
			tileData.col_Object = pObject.col_Object;
			tileData.type_Object = pObject.type_Object;
			tileData.modifierType_Object = pObject.modifierType_Object;
			tileData.color_Object = pObject.color_Object;
			tileData.data_Object = pObject.data_Object;
			tileData.color_Object = GetRandomTileColor(pObject.color_Object);
			grid.GetTile().SetTileData(tileData);
			SetTileMainRender(grid.GetTile());
			SetTileEnhanceRender(grid.GetTile());
		}
	}

	/// <summary>
	/// Undoes the offset and scale set by the watermelon branches and zeroes the tile's rotation,
	/// so a reused tile starts from a neutral transform.
	/// </summary>
	public void SetTranformTile(Tile _tile)
	{
		_tile.mainRender.transform.localPosition = Vector3.zero;
		_tile.mainRender.transform.localScale = Vector3.one;
		_tile.transform.eulerAngles = new Vector3(0f, 0f, 0f);
	}

	public void MagicBomb()
	{
		if (!magicxmagic)
		{
			magicxmagic = true;
			CombineBooster.MagicXMagic(mapController);
		}
	}

	/// <summary>
	/// The star effect grows to 1.2x and fades in over 0.15 s, then is destroyed 0.05 s later.
	/// </summary>
	public void ShowStarsEffect(Tile tile)
	{
		GameObject twinkles = UnityEngine.Object.Instantiate(starseffect);
		twinkles.transform.position = tile.transform.position;
		LeanTween.scale(twinkles, twinkles.transform.localScale * 1.2f, 0.15f).setLoopOnce();
		LeanTween.alpha(twinkles, 1f, 0.15f).setLoopOnce().setOnComplete((Action)delegate
		{
			LeanTween.cancel(twinkles);
			UnityEngine.Object.Destroy(twinkles, 0.05f);
		});
	}

	/// <summary>
	/// Chooses the sprite by tileType, always resetting the transform first. The sugar branch also
	/// changes tileData.data and may clear the tile. _color is used only for color sugar.
	/// </summary>
	public void SetTileMainRender(Tile tile, string _color = null)
	{
		if (tile != null)
		{
			if (tile.mainRender.sharedMaterial != defaultMaterial)
			{
				tile.mainRender.material = defaultMaterial;
			}
			switch (tile.tileData.tileType)
			{
			case TileData.TileType.match_object:
			{
				SetTranformTile(tile);
				tile.SetMainRender(matchObjectSprite[(int)tile.tileData.tileColor]);
				break;
			}
			case TileData.TileType.sugar:
			{
				SetTranformTile(tile);
				// Example: data 3 gives level 2, so sugarSprite[2]; data 0 gives level 0.
				int level = ((tile.tileData.data > 0) ? (tile.tileData.data - 1) : tile.tileData.data);
				if (tile.tileData.tileModifierType == TileData.TileModifierType.NULL)
				{
					tile.SetMainRender(sugarSprite[level]);
				}
				// When isDone is false and the tile is not matched, the decrement and the later
				// increment cancel out. When matched, the decrement stays: for example, data 3
				// draws waterMelon[2], data becomes 2, each watermelon_I tile is set to 2, and a
				// red effect plays for 0.45 s.
				if (tile.tileData.tileModifierType == TileData.TileModifierType.watermelon_O)
				{
					if (!isDone)
					{
						if (!waterMelon_O_tile.Contains(tile))
						{
							waterMelon_O_tile.Add(tile);
						}
						tile.SetMainRender(waterMelon[level]);
						tile.mainRender.transform.localPosition = new Vector3(0.5f, 0.5f, 0f);
						tile.mainRender.transform.localScale = new Vector3(0.79f, 0.79f, 1f);
						tile.tileData.data--;
					}
					if (tile.isMatch)
					{
						tile.SetMainRender(waterMelon[level]);
						foreach (Tile insideTile in tile.watermelon_I)
						{
							insideTile.tileData.data = tile.tileData.data;
						}
						UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(redeffect, tile.mainRender.transform.position, Quaternion.identity), 0.45f);
						tile.isMatch = false;
					}
					else
					{
						tile.tileData.data++;
					}
					// Repeated outside the isDone check so the offset and scale hold in both
					// cases, overriding SetTranformTile.
					tile.mainRender.transform.localPosition = new Vector3(0.5f, 0.5f, 0f);
					tile.mainRender.transform.localScale = new Vector3(0.79f, 0.79f, 1f);
				}
				// An inner watermelon piece acts only when its data has fallen below its origin's.
				// If the origin is marked matched, the origin takes the lower value, is redrawn
				// and spreads it to every inner piece. Otherwise this piece's data goes back up by
				// one.
				if (tile.tileData.tileModifierType == TileData.TileModifierType.watermelon_I && tile.watermelon_Org != null && tile.tileData.data < tile.watermelon_Org.tileData.data)
				{
					if (tile.watermelon_Org.isMatch)
					{
						tile.watermelon_Org.isMatch = false;
						tile.watermelon_Org.tileData.data = tile.tileData.data;
						tile.watermelon_Org.SetMainRender(waterMelon[level]);
						UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(redeffect, tile.watermelon_Org.mainRender.transform.position, Quaternion.identity), 0.45f);
						foreach (Tile insideTile in tile.watermelon_Org.watermelon_I)
						{
							insideTile.tileData.data = tile.watermelon_Org.tileData.data;
						}
					}
					else
					{
						tile.tileData.data++;
					}
				}
				// On the first call, only a sugar_C5 or sugar_C6 child is attached, for levels 4
				// and 5 only; for other levels sugar_scr stays null and the next call tries again.
				// Later calls pass _color to SetandShow, and raise data and level by one when it
				// returns false.
				if (tile.tileData.tileModifierType == TileData.TileModifierType.color)
				{
					if (tile.sugar_scr == null)
					{
						GameObject sugarObject = null;
						if (level == 4)
						{
							sugarObject = UnityEngine.Object.Instantiate(sugar_C5);
						}
						if (level == 5)
						{
							sugarObject = UnityEngine.Object.Instantiate(sugar_C6);
						}
						if (sugarObject != null)
						{
							sugarObject.transform.SetParent(tile.mainRender.transform);
							tile.sugar_scr = sugarObject.GetComponent<sugarColor>();
						}
					}
					else
					{
						if (level >= 0 && !tile.sugar_scr.SetandShow(_color))
						{
							tile.tileData.data++;
							level++;
						}
						// At data 0 or below, the sugar child (the first child of the main render,
						// where it was parented above) is destroyed and the tile cleared. Only the
						// first such tile sets isProcessMagicBoom, plays the circle effect and
						// calls MagicBomb, all through the spawner reached via GamePlayController.
						if (tile.tileData.data <= 0)
						{
							if (!isProcessMagicBoom)
							{
								UnityEngine.Object.DestroyImmediate(tile.mainRender.transform.GetChild(0).gameObject);
								tile.OnClear();
								GamePlayController.gamePlayController.mapController.tileSpawner.isProcessMagicBoom = true;
								EffectSugarColor(tile);
								GamePlayController.gamePlayController.mapController.tileSpawner.MagicBomb();
							}
							else
							{
								UnityEngine.Object.DestroyImmediate(tile.mainRender.transform.GetChild(0).gameObject);
								tile.OnClear();
							}
						}
					}
				}
				// Reset after every sugar render, whatever the modifier.
				tile.isHit = false;
				break;
			}
			case TileData.TileType.bee:
				SetTranformTile(tile);
				tile.SetMainRender(beeSprite);
				break;
			case TileData.TileType.ice_cube:
				SetTranformTile(tile);
				tile.SetMainRender(iceCubeSprite);
				break;
			case TileData.TileType.muffin:
			{
				SetTranformTile(tile);
				int muffinLevel = ((tile.tileData.data > 0) ? (tile.tileData.data - 1) : tile.tileData.data);
				tile.SetMainRender(muffinSprite[muffinLevel]);
				break;
			}
			case TileData.TileType.cow:
				SetTranformTile(tile);
				// Always the first cow sprite; the animated cow is added by SetTileEnhanceRender.
				tile.SetMainRender(cowSprite[0]);
				break;
			case TileData.TileType.fountain:
			{
				SetTranformTile(tile);
				// Data below 1 is raised to 1 and written back. Example: color 2 and data 3 give
				// fountainSprite[4 * 2 + 2] = fountainSprite[10].
				int fountainLevel = ((tile.tileData.data > 0) ? tile.tileData.data : 1);
				tile.tileData.data = fountainLevel;
				tile.SetMainRender(fountainSprite[4 * (int)tile.tileData.tileColor + (fountainLevel - 1)]);
				break;
			}
			case TileData.TileType.coconut_1:
				SetTranformTile(tile);
				tile.SetMainRender(coconutSprite[0]);
				break;
			case TileData.TileType.coconut_2:
				SetTranformTile(tile);
				tile.SetMainRender(coconutSprite[1]);
				break;
			case TileData.TileType.yogurt_cup:
				SetTranformTile(tile);
				tile.SetMainRender(yogurtCupSprite);
				break;
			case TileData.TileType.yogurt:
				SetTranformTile(tile);
				tile.SetMainRender(yogurtSprite);
				break;
			case TileData.TileType.row_breaker:
				SetTranformTile(tile);
				tile.SetMainRender(rowBreakerSprite[(int)tile.tileData.tileColor]);
				break;
			case TileData.TileType.column_breaker:
				SetTranformTile(tile);
				tile.SetMainRender(columnBreakerSprite[(int)tile.tileData.tileColor]);
				break;
			case TileData.TileType.bomb_breaker:
				SetTranformTile(tile);
				tile.SetMainRender(bombBreakerSprite[(int)tile.tileData.tileColor]);
				break;
			case TileData.TileType.rainbow:
				SetTranformTile(tile);
				tile.SetMainRender(rainbowSprite);
				break;
			case TileData.TileType.x_breaker:
				SetTranformTile(tile);
				tile.SetMainRender(xBreakerSprite[(int)tile.tileData.tileColor]);
				break;
			case TileData.TileType.magnet:
				SetTranformTile(tile);
				tile.SetMainRender(magnetSprite);
				break;
			case TileData.TileType.x_rainbow:
				SetTranformTile(tile);
				tile.SetMainRender(xRainbowSprite);
				break;
			case TileData.TileType.bomb_rainbow:
				SetTranformTile(tile);
				tile.SetMainRender(bombRainbowSprite);
				break;
			// Other types only get the transform reset and keep whatever sprite the renderer had.
			default:
				SetTranformTile(tile);
				break;
			}
		}
	}

	/// <summary>
	/// The circle grows from 0.1 to 3 times its size over 1 s, then is hidden and destroyed.
	/// </summary>
	private void EffectSugarColor(Tile tile)
	{
		GameObject rainbowCircle = UnityEngine.Object.Instantiate(colorCircle);
		rainbowCircle.transform.position = tile.transform.position;
		rainbowCircle.transform.localScale = Vector3.one * 0.1f;
		LeanTween.scale(rainbowCircle, Vector3.one * 3f, 1f).setLoopOnce().setOnComplete((Action)delegate
		{
			rainbowCircle.SetActive(false);
			LeanTween.cancel(rainbowCircle);
			UnityEngine.Object.Destroy(rainbowCircle);
		});
	}

	/// <summary>
	/// A cow tile gets one animated cow child. If the grandchild under the enhance render already
	/// has a SkeletonAnimation, the method returns at once, which also skips the ice cage step. A
	/// missing child throws, and the exception is logged, so a new cow is created instead.
	/// </summary>
	public void SetTileEnhanceRender(Tile tile)
	{
		if (tile != null)
		{
			if (tile.enhanceRender.sharedMaterial != defaultMaterial)
			{
				tile.enhanceRender.material = defaultMaterial;
			}
			if (tile.tileData.tileType == TileData.TileType.cow)
			{
				try
				{
					if (tile.enhanceRender.transform.GetChild(0).GetChild(0).GetComponent<Spine.Unity.SkeletonAnimation>() != null)
					{
						return;
					}
				}
				catch (Exception ex)
				{
					Debug.Log(ex.Message);
				}
				GameObject cowObject = UnityEngine.Object.Instantiate(cowPrefab, Vector3.zero, Quaternion.identity);
				cowObject.transform.SetParent(tile.enhanceRender.transform);
				cowObject.transform.localPosition = Vector3.zero;
				cowObject.transform.localScale = Vector3.one;
			}
			if (tile.tileData.tileModifierType == TileData.TileModifierType.ice_cage)
			{
				tile.SetEnhanceRender(iceCageSprite, true);
			}
		}
	}

	/// <summary>
	/// True means the board is rejected: some grid already forms a hit under the line or the 2x2
	/// checker, or neither checker finds a move. Grids are checked in gridList order, stopping at
	/// the first hit.
	/// </summary>
	public bool CheckInitialMatch()
	{
		for (int i = 0; i < mapController.gridList.Count; i++)
		{
			Grid grid = mapController.gridList[i];
			if (mapController.mapConditionChecker.CheckHitInGrid(grid) || mapController.mapConditionCheckerMatch2x2.CheckHitInGrid(grid))
			{
				return true;
			}
		}
		if (!mapController.mapConditionChecker.CheckAvailableMove() && !mapController.mapConditionCheckerMatch2x2.CheckAvailableMove())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shuffles once and then reshuffles up to 200 more times. When the 201st check still fails,
	/// noAnyMove is set and the last shuffle is kept.
	/// </summary>
	public void ResetBoard(List<Grid> swappableGrids)
	{
		int attempts = 0;
		RandomSwapTiles(swappableGrids);
		while (CheckInitialMatch())
		{
			attempts++;
			if (attempts > 200)
			{
				Debug.Log("ResetBoard:::::::: No any move");
				GamePlayController.gamePlayController.noAnyMove = true;
				break;
			}
			RandomSwapTiles(swappableGrids);
		}
	}

	/// <summary>
	/// Makes (n + 1) / 2 random pair swaps without animation, so 9 grids give 5 swaps. Both picks
	/// may land on the same grid, which leaves it unchanged.
	/// </summary>
	public void RandomSwapTiles(List<Grid> swappableGrids)
	{
		for (int i = 0; i < (swappableGrids.Count + 1) / 2; i++)
		{
			Grid firstGrid = swappableGrids[UnityEngine.Random.Range(0, swappableGrids.Count)];
			Grid secondGrid = swappableGrids[UnityEngine.Random.Range(0, swappableGrids.Count)];
			Tile firstTile = firstGrid.GetTile();
			Tile secondTile = secondGrid.GetTile();
			firstGrid.SetTile(secondTile, animate: false);
			secondGrid.SetTile(firstTile, animate: false);
		}
	}

	/// <summary>
	/// Replaces all working lists, so any earlier processing state is dropped.
	/// </summary>
	public void InitProcessData()
	{
		predefinedGrids = new List<Grid>();
		ignoredGrids = new List<Grid>();
		processingGroup = new List<Grid>();
		ConfigureIndexLists();
	}

	/// <summary>
	/// Start grids are flagged isBottom before indexList is built. Those flags also end the upward
	/// walks in the spawn and shrink methods.
	/// </summary>
	private void ConfigureIndexLists()
	{
		startedIndexList = new List<int>();
		indexList = new List<int>();
		startedIndexList = MapUtilities.GetStartedIndexList(mapController.gridList, gravitationDirection);
		SetStartedGrids(startedIndexList);
		indexList = MapUtilities.GetIndexListFromStartedIndex(mapController.gridList, startedIndexList, gravitationDirection);
	}

	/// <summary>
	/// Only sets flags; grids marked by an earlier configuration stay marked.
	/// </summary>
	private void SetStartedGrids(List<int> idList)
	{
		for (int i = 0; i < idList.Count; i++)
		{
			mapController.gridList[idList[i]].isBottom = true;
		}
	}

	/// <summary>
	/// Refills every valid start grid not in ignoredGrids and returns the longest animation time,
	/// so the caller can wait for all columns.
	/// </summary>
	public float SpawnTiles(Grid.Direction direction)
	{
		float result = 0f;
		List<int> startedList = startedIndexList;
		for (int i = 0; i < startedList.Count; i++)
		{
			Grid grid = mapController.gridList[startedList[i]];
			if (grid != null && grid.gridData.gridType != GridData.GridType.NULL_GRID && !ignoredGrids.Contains(grid))
			{
				float spawnTime = SpawnTileAtGridPatch(grid, direction);
				result = ((result <= spawnTime) ? spawnTime : result);
			}
		}
		return result;
	}

	/// <summary>
	/// Walks from the root against gravity, collecting grids until it reaches a spawner, null, the
	/// root again or another bottom grid, and jumps from a portal outlet to its matched inlet. If a
	/// bottom grid comes next, NULL_GRID cells just past it are removed. Spawning happens only when
	/// the walk ended at a spawner.
	/// </summary>
	private float SpawnTileAtGridPatch(Grid rootGrid, Grid.Direction direction, bool skipQueued = false)
	{
		float result = 0f;
		processingGroup.Clear();
		processingGroup.Add(rootGrid);
		Grid.Direction opposedDir = Grid.GetOpposedDir(direction);
		if (rootGrid.gridData.gridStaticType != GridData.GridStaticType.SPAWNER_GRID)
		{
			Grid currentGrid = rootGrid.GetGridInDir(opposedDir);
			while (currentGrid != null && currentGrid != rootGrid && !currentGrid.isBottom)
			{
				processingGroup.Add(currentGrid);
				if (currentGrid.gridData.gridStaticType == GridData.GridStaticType.SPAWNER_GRID)
				{
					break;
				}
				if (currentGrid.gridData.gridStaticType == GridData.GridStaticType.PORTAL_GRID && currentGrid.portal != null && currentGrid.portal.portalType == Portal.PortalType.OUTLET && currentGrid.portal.portalMatched != null && currentGrid.portal.portalMatched.grid != null)
				{
					currentGrid = currentGrid.portal.portalMatched.grid;
				}
				else
				{
					currentGrid = currentGrid.GetGridInDir(opposedDir);
				}
				if (currentGrid != null && currentGrid.isBottom)
				{
					for (Grid nullGrid = currentGrid.GetGridInDir(direction); nullGrid != null && nullGrid.gridData.gridType == GridData.GridType.NULL_GRID; nullGrid = nullGrid.GetGridInDir(direction))
					{
						processingGroup.Remove(nullGrid);
					}
				}
			}
		}
		Grid portalInGrid = null;
		Grid portalOutGrid = null;
		int portalIndex = 0;
		bool hasLineOfSky = false;
		int lineOfSkySpawnPos = 0;
		// Without a spawner at the top of the line, no tiles are made.
		if (processingGroup[processingGroup.Count - 1].gridData.gridStaticType != GridData.GridStaticType.SPAWNER_GRID)
		{
			hasLineOfSky = false;
		}
		else
		{
			for (int i = 0; i < processingGroup.Count; i++)
			{
				Grid grid = processingGroup[i];
				// Looks for the lowest empty grid with every grid above it empty. For example, a
				// group of [tile, empty, empty, empty spawner] gives position 1, so three tiles
				// are spawned into indices 1 to 3, the spawner included. The last portal outlet
				// seen on the way is recorded.
				if (grid.GetTile() == null)
				{
					if (grid.gridData.gridStaticType == GridData.GridStaticType.PORTAL_GRID && grid.portal != null && grid.portal.portalType == Portal.PortalType.OUTLET && grid.portal.portalMatched != null && grid.portal.portalMatched.grid != null)
					{
						portalIndex = i;
						portalOutGrid = grid;
						portalInGrid = grid.portal.portalMatched.grid;
					}
					bool allEmptyAbove = true;
					for (int j = i + 1; j < processingGroup.Count; j++)
					{
						Grid upperGrid = processingGroup[j];
						Tile upperTile = upperGrid.GetTile();
						if (upperGrid.gridData.gridStaticType == GridData.GridStaticType.PORTAL_GRID && upperGrid.portal != null && upperGrid.portal.portalType == Portal.PortalType.OUTLET && upperGrid.portal.portalMatched != null && upperGrid.portal.portalMatched.grid != null)
						{
							portalIndex = j;
							portalOutGrid = upperGrid;
							portalInGrid = upperGrid.portal.portalMatched.grid;
						}
						if (upperTile != null)
						{
							allEmptyAbove = false;
							break;
						}
					}
					if (allEmptyAbove)
					{
						hasLineOfSky = true;
						lineOfSkySpawnPos = i;
						break;
					}
				}
			}
		}
		if (hasLineOfSky)
		{
			int spawnedCount = 0;
			Grid spawnerGrid = processingGroup[processingGroup.Count - 1];
			for (int k = lineOfSkySpawnPos; k < processingGroup.Count; k++)
			{
				// Targets at or below the outlet's index come in through the portal.
				bool throughPortal = portalOutGrid != null && portalIndex >= k;
				Grid targetGrid = processingGroup[k];
				if (targetGrid == null || targetGrid.gridData.gridType == GridData.GridType.NULL_GRID)
				{
					continue;
				}
				Tile newTile = PoolingManager.poolingManager.GetTile();
				// New tile data is chosen by tileManager for the spawner grid, and the tile is
				// placed on its grid at once; only the motion is delayed.
				TileData tileData = mapController.tileManager.GetTileData(spawnerGrid);
				newTile.SetTileData(tileData);
				newTile.UpdateTileDisplay();
				targetGrid.SetTile(newTile, animate: false);
				float moveTime;
				// With CENTER gravity, tiles grow in place after a fixed 0.3 s.
				if (direction == Grid.Direction.CENTER)
				{
					moveTime = 0.3f;
					moveTime += targetGrid.MoveTileToCenter(moveTime, Tile.MoveFinishType.GROW);
				}
				else
				{
					// Start point one row beyond the spawner's row, relative to the target grid.
					Vector3 spawnerPosition = new Vector3((float)spawnerGrid.gridPosition.Column, (float)spawnerGrid.gridPosition.Row + 1f, 0f) - new Vector3((float)targetGrid.gridPosition.Column, targetGrid.gridPosition.Row);
					if (throughPortal)
					{
						float delay = (float)(processingGroup.Count - k + spawnedCount - Mathf.Abs(spawnerGrid.gridPosition.Row - (portalInGrid.gridPosition.Row - 1)) - Mathf.Abs(targetGrid.gridPosition.Row - (portalOutGrid.gridPosition.Row + 1))) * 0.1f * Grid.GetDropTimeModifierWithDirection(direction);
						Vector3 portalInPosition = new Vector3((float)portalInGrid.gridPosition.Column, portalInGrid.gridPosition.Row - 1f, 0f) - new Vector3((float)targetGrid.gridPosition.Column, targetGrid.gridPosition.Row);
						Vector3 portalOutPosition = new Vector3((float)portalOutGrid.gridPosition.Column, (float)portalOutGrid.gridPosition.Row + 1f, 0f) - new Vector3((float)targetGrid.gridPosition.Column, targetGrid.gridPosition.Row);
						float timeToInPortal = (float)Mathf.Abs(spawnerGrid.gridPosition.Row + 1 - (portalInGrid.gridPosition.Row - 1)) * 0.1f * Grid.GetDropTimeModifierWithDirection(direction);
						float timeToMoveCenterGrid = (float)Mathf.Abs(targetGrid.gridPosition.Row - (portalOutGrid.gridPosition.Row + 1)) * 0.1f * Grid.GetDropTimeModifierWithDirection(direction);
						moveTime = delay + timeToInPortal + timeToMoveCenterGrid;
						// Copied for each iteration so the delayed callback flags only the first
						// spawned tile as coming from the spawner.
						bool isLineOfSkySpawn = k == lineOfSkySpawnPos;
						LeanTween.delayedCall(delay, (Action)delegate
						{
							// Checked again at call time because the tile may have left the grid
							// during the delay.
							if (targetGrid.GetTile() != null)
							{
								targetGrid.GetTile().transform.localPosition = spawnerPosition;
								if (isLineOfSkySpawn)
								{
									targetGrid.MoveTileThroughPortal(portalInPosition, portalOutPosition, timeToInPortal, timeToMoveCenterGrid, Tile.MoveFinishType.BOUNCE, _isSpawnFromSpawner: true);
								}
								else
								{
									targetGrid.MoveTileThroughPortal(portalInPosition, portalOutPosition, timeToInPortal, timeToMoveCenterGrid, Tile.MoveFinishType.BOUNCE);
								}
							}
						});
					}
					else
					{
						// In a straight column where the spawner's row equals the target's row
						// plus (Count - 1 - k), this works out to (k - lineOfSkySpawnPos) * 0.1
						// times the modifier: the first tile starts at once and each higher tile
						// 0.1 later. Skipped NULL_GRID cells advance k but not spawnedCount, which
						// shifts the delay.
						float delay = ((float)(processingGroup.Count - k + spawnedCount) - spawnerPosition.y) * 0.1f * Grid.GetDropTimeModifierWithDirection(direction);
						float timeToCenter = (float)(spawnerGrid.gridPosition.Row + 1 - targetGrid.gridPosition.Row) * 0.1f * Grid.GetDropTimeModifierWithDirection(direction);
						if (k == lineOfSkySpawnPos)
						{
							moveTime = delay + timeToCenter + targetGrid.MoveTileFromSpawner(spawnerPosition, delay, timeToCenter, Tile.MoveFinishType.BOUNCE, _isSpawnFromSpawner: true);
						}
						else
						{
							moveTime = delay + timeToCenter + targetGrid.MoveTileFromSpawner(spawnerPosition, delay, timeToCenter, Tile.MoveFinishType.BOUNCE);
						}
					}
				}
				result = ((result <= moveTime) ? moveTime : result);
				spawnedCount++;
			}
		}
		return result;
	}

	/// <summary>
	/// Diagonal mode lets each idle, droppable tile try a diagonal slide. Straight mode has each
	/// empty, valid grid pull the nearest tile above it, in indexList order. The result is the
	/// largest time returned by the per-grid calls.
	/// </summary>
	public float ShrinkTiles(Grid.Direction direction, bool diagonalDrop = false)
	{
		float result = 0f;
		List<int> indices = indexList;
		if (diagonalDrop)
		{
			for (int i = 0; i < indices.Count; i++)
			{
				Grid grid = mapController.gridList[indices[i]];
				if (grid != null && grid.gridData.gridType != GridData.GridType.NULL_GRID)
				{
					Tile tile = grid.GetTile();
					if (tile != null && tile.isDroppable && !tile.isMoving && !tile.isOnClearingProcess)
					{
						float dropTime = ShrinkTileAtGridDiagonal(grid, direction);
						result = ((result <= dropTime) ? dropTime : result);
					}
				}
			}
		}
		else
		{
			for (int j = 0; j < indices.Count; j++)
			{
				Grid emptyGrid = mapController.gridList[indices[j]];
				if (emptyGrid != null && emptyGrid.gridData.gridType != GridData.GridType.NULL_GRID && emptyGrid.GetTile() == null)
				{
					bool hasDropPortal = false;
					float dropTime = ShrinkTileAtGrid(emptyGrid, direction, ref hasDropPortal);
					result = ((result <= dropTime) ? dropTime : result);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns 0 for CENTER or NONE. The search starts above the root, or at the matched inlet when
	/// the root is an outlet, passes empty grids and follows portals. At the first tile it stops: a
	/// tile that cannot drop, is moving or is clearing blocks the fall; otherwise it becomes the
	/// source.
	/// </summary>
	private float ShrinkTileAtGrid(Grid rootGrid, Grid.Direction direction, ref bool hasDropPortal)
	{
		if (direction == Grid.Direction.CENTER || direction == Grid.Direction.NONE)
		{
			return 0f;
		}
		float result = 0f;
		Grid.Direction opposedDir = Grid.GetOpposedDir(direction);
		bool throughPortal = false;
		Grid portalInGrid = null;
		Grid portalOutGrid = null;
		Grid currentGrid;
		if (rootGrid.gridData.gridStaticType == GridData.GridStaticType.PORTAL_GRID && rootGrid.portal != null && rootGrid.portal.portalType == Portal.PortalType.OUTLET && rootGrid.portal.portalMatched != null && rootGrid.portal.portalMatched.grid != null)
		{
			throughPortal = true;
			portalOutGrid = rootGrid;
			portalInGrid = rootGrid.portal.portalMatched.grid;
			currentGrid = rootGrid.portal.portalMatched.grid;
		}
		else
		{
			currentGrid = rootGrid.GetGridInDir(opposedDir);
		}
		Grid sourceGrid = null;
		int distance = 1;
		// distance rises on each continue. For example, an empty grid and then a tile two rows up
		// give distance 2 and a drop time of 0.2 times the modifier.
		for (; currentGrid != null && currentGrid != rootGrid && !currentGrid.isBottom; distance++)
		{
			Tile tile = currentGrid.GetTile();
			if (tile == null)
			{
				if (currentGrid.gridData.gridStaticType == GridData.GridStaticType.PORTAL_GRID && currentGrid.portal != null && currentGrid.portal.portalType == Portal.PortalType.OUTLET && currentGrid.portal.portalMatched != null && currentGrid.portal.portalMatched.grid != null)
				{
					throughPortal = true;
					portalOutGrid = currentGrid;
					portalInGrid = currentGrid.portal.portalMatched.grid;
					currentGrid = currentGrid.portal.portalMatched.grid;
				}
				else
				{
					currentGrid = currentGrid.GetGridInDir(opposedDir);
				}
				continue;
			}
			if (!tile.isDroppable || tile.isMoving || tile.isOnClearingProcess)
			{
				break;
			}
			if (tile.isDroppable)
			{
				sourceGrid = currentGrid;
				break;
			}
			currentGrid = currentGrid.GetGridInDir(opposedDir);
		}
		if (sourceGrid != null && sourceGrid.gridData.gridType != GridData.GridType.NULL_GRID && !currentGrid.GetTile().isMoving)
		{
			// The tile is moved on the grids first; the animation follows from its old position.
			rootGrid.SetTile(sourceGrid.GetTile(), animate: false);
			sourceGrid.SetTile(null, animate: false);
			float dropTime;
			if (throughPortal)
			{
				Vector3 rootPosition = new Vector3((float)rootGrid.gridPosition.Column, rootGrid.gridPosition.Row);
				// Entry point is one row below the inlet and exit point one row above the outlet,
				// both relative to the root. The two times cover source to inlet and outlet to
				// root.
				Vector3 portalInPosition = new Vector3((float)portalInGrid.gridPosition.Column, (float)portalInGrid.gridPosition.Row - 1f, 0f) - rootPosition;
				Vector3 portalOutPosition = new Vector3((float)portalOutGrid.gridPosition.Column, (float)portalOutGrid.gridPosition.Row + 1f, 0f) - rootPosition;
				float timeToInPortal = (float)Mathf.Abs(sourceGrid.gridPosition.Row - (portalInGrid.gridPosition.Row - 1)) * 0.1f * Grid.GetDropTimeModifierWithDirection(direction);
				float timeToMoveCenterGrid = (float)Mathf.Abs(rootGrid.gridPosition.Row - (portalOutGrid.gridPosition.Row + 1)) * 0.1f * Grid.GetDropTimeModifierWithDirection(direction);
				dropTime = timeToInPortal + timeToMoveCenterGrid + rootGrid.MoveTileThroughPortal(portalInPosition, portalOutPosition, timeToInPortal, timeToMoveCenterGrid, Tile.MoveFinishType.BOUNCE, _isSpawnFromSpawner: false);
			}
			else
			{
				dropTime = (float)distance * 0.1f * Grid.GetDropTimeModifierWithDirection(direction);
				dropTime += rootGrid.MoveTileToCenter(dropTime, Tile.MoveFinishType.BOUNCE);
			}
			result = dropTime;
		}
		// Reports whether the search passed through a portal, even when no tile moved.
		if (throughPortal)
		{
			hasDropPortal = true;
		}
		else
		{
			hasDropPortal = false;
		}
		return result;
	}

	/// <summary>
	/// Tries each diagonal direction Grid allows for this gravity. A diagonal grid is skipped if it
	/// is missing or NULL_GRID, if the grid above it holds a droppable tile that will fall
	/// straight, or if any tile below it in that column is moving. The tile moves into the first
	/// empty candidate over 0.1 times the modifier, and the loop stops.
	/// </summary>
	private float ShrinkTileAtGridDiagonal(Grid rootGrid, Grid.Direction direction)
	{
		if (direction == Grid.Direction.CENTER || direction == Grid.Direction.NONE)
		{
			return 0f;
		}
		Grid.Direction opposedDir = Grid.GetOpposedDir(direction);
		List<Grid.Direction> droppableDiagonalDirections = Grid.GetDroppableDiagonalDirections(direction);
		for (int i = 0; i < droppableDiagonalDirections.Count; i++)
		{
			Grid.Direction diagonalDir = droppableDiagonalDirections[i];
			Grid diagonalGrid = rootGrid.GetGridInDir(diagonalDir);
			if (diagonalGrid == null || diagonalGrid.gridData.gridType == GridData.GridType.NULL_GRID)
			{
				continue;
			}
			Grid aboveGrid = diagonalGrid.GetGridInDir(opposedDir);
			if (aboveGrid != null && aboveGrid.gridData.gridType != GridData.GridType.NULL_GRID && aboveGrid.GetTile() != null && aboveGrid.GetTile().isDroppable)
			{
				continue;
			}
			Grid belowGrid = diagonalGrid.GetGridInDir(direction);
			if (belowGrid != null && belowGrid.gridData.gridType != GridData.GridType.NULL_GRID)
			{
				if (belowGrid.GetTile() != null && belowGrid.GetTile().isMoving)
				{
					continue;
				}
				Grid lowerGrid = belowGrid.GetGridInDir(direction);
				bool noMovingBelow = true;
				// Checks the rest of the column below, stopping at the edge or a NULL_GRID.
				while (lowerGrid != null && lowerGrid.gridData.gridType != GridData.GridType.NULL_GRID)
				{
					if (lowerGrid.GetTile() != null && lowerGrid.GetTile().isMoving)
					{
						noMovingBelow = false;
						break;
					}
					lowerGrid = lowerGrid.GetGridInDir(direction);
				}
				if (!noMovingBelow)
				{
					continue;
				}
			}
			if (diagonalGrid.GetTile() == null)
			{
				diagonalGrid.SetTile(rootGrid.GetTile(), animate: false);
				rootGrid.SetTile(null, animate: false);
				float dropTime = 1f * 0.1f * Grid.GetDropTimeModifierWithDirection(diagonalDir);
				dropTime += diagonalGrid.MoveTileToCenter(dropTime, Tile.MoveFinishType.NO_ACTION_DIAGONAL);
				break;
			}
		}
		return 0f;
	}
}
