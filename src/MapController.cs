/*
 * Turns a JSON level from Resources into a board of Grid objects and tiles, then runs each turn.
 * LoadMap fills the shared Contance values, builds the grids row by row from the bottom, links
 * portals and watermelon pieces, and lays out the tiles. A swap from GamePlayController animates
 * the exchange and undoes it when it makes no hit. Otherwise it fires the swapped specials and
 * starts ProcessingPhase, which repeats fill, hit search and clearing until the board settles,
 * then sets dropFlag. ExecuteTile is the common entry for clearing a tile; specials call back into
 * it, and isOnClearingProcess keeps a tile from being handled twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A level file in Resources/Levels. cells lists the rows top row first: '.' a grid, 'S' a
/// spawner, 'X' no grid, 'H' honey, 'I' ice, 'C' cracker. objects and portals count rows from the
/// bottom. A grid with no object gets a gem of any colour.
/// </summary>
public class LevelData
{
    public int width;

    public int height;

    public string mode;

    public List<string> colors;

    /// <summary>
    /// Each string is one row, with one character per column.
    /// </summary>
    public List<string> cells;

    public List<P_Object> objects;

    public List<P_Portal> portals;

    public List<P_Goal_Object> goals;
}

/// <summary>
/// Builds the board from the level and runs its turns: swap, clear, drop and refill.
/// </summary>
public class MapController : MonoBehaviour, IGameInputProcessor
{
    public TileSpawner tileSpawner;

    public TileManager tileManager;

    public BorderPainter borderPainter;

    public Grid gridPrefab;

    /// <summary>
    /// Stored row by row from the bottom row, so a grid sits at index row * width + column; GetGrid
    /// and CreateTiles depend on this order.
    /// </summary>
    public List<Grid> gridList = new List<Grid>();

    public MapConditionCheckerMatch3 mapConditionChecker;

    public MapConditionCheckerMatch2x2 mapConditionCheckerMatch2x2;

    public LevelData levelData;

    /// <summary>
    /// True while ProcessingPhase runs; while it is set, GamePlayController ignores input and skips
    /// the hint and its end-of-turn check.
    /// </summary>
    public bool isProcessing;

    // The swap the hint shows, if any.
    public Grid helpGrid1;

    public Grid helpGrid2;

    /// <summary>
    /// Set when StartProcessingPhase is called during a run, so the running loop makes one more
    /// full pass instead of a second coroutine starting.
    /// </summary>
    private bool processAgain;

    // The level file's letters of the dynamic cells.
    private static readonly Dictionary<char, GridData.GridDynamicType> DYNAMIC_CELLS = new Dictionary<char, GridData.GridDynamicType>
    {
        { 'H', GridData.GridDynamicType.HONEY_GRID },
        { 'I', GridData.GridDynamicType.ICE_GRID },
        { 'C', GridData.GridDynamicType.CRACKER_GRID }
    };

    #region Level

    public void LoadMap(string levelName)
    {
        levelData = JsonHelper.ToObject<LevelData>(Resources.Load<TextAsset>("Levels/" + levelName).text);
        Contance.width = levelData.width;
        Contance.height = levelData.height;
        Contance.MODE = levelData.mode;
        // A new list replaces the old one, so the colours of an earlier level do not carry over.
        Contance.LIST_COLOR = new List<Contance.ColorItem>();
        foreach (string color in levelData.colors)
        {
            Contance.LIST_COLOR.Add(new Contance.ColorItem { color = color });
        }
        // Only the mode string "boss_battle" selects a boss battle; every other value, null
        // included, gives classic.
        GameManager.gameMode = (Contance.MODE == "boss_battle") ? GameManager.GameMode.BOSS_BATTLE : GameManager.GameMode.CLASSIC;
        tileSpawner.randomTileColorList = new List<string>(levelData.colors);
        tileSpawner.randomTileColorDict.Clear();
        mapConditionChecker = new MapConditionCheckerMatch3(this);
        mapConditionCheckerMatch2x2 = new MapConditionCheckerMatch2x2(this);

        // Borders and tiles need the grids, so CreateGrids runs first.
        CreateGrids();
        borderPainter.CreateBorders(gridList);
        tileSpawner.InitProcessData();
        CreateTiles();
        // When the generated layout already has a hit, the swappable tiles are reshuffled, and
        // every tile is then set to its grid's centre at once with no animation.
        if (tileSpawner.CheckInitialMatch())
        {
            tileSpawner.ResetBoard(GetSwappableGrids());
            foreach (Grid grid in gridList)
            {
                if (grid.GetTile() != null)
                {
                    grid.GetTile().transform.localPosition = Vector3.zero;
                }
            }
        }
        HideHelp();
    }

    private void CreateGrids()
    {
        gridList.Clear();
        for (int row = 0; row < Contance.height; row++)
        {
            for (int column = 0; column < Contance.width; column++)
            {
                // One world unit per cell, with rows going upward, which matches Grid's local
                // positions measured in cells.
                GameObject gridObject = Instantiate(gridPrefab.gameObject, transform.position + new Vector3(column, row, 0f), Quaternion.identity);
                gridObject.transform.SetParent(transform);
                gridObject.name = "Grid_" + row + "_" + column;
                Grid grid = gridObject.GetComponent<Grid>();
                grid.mapController = this;
                grid.gridPosition = new GridPosition { Row = row, Column = column };
                grid.gridData = new GridData();
                // cells lists the top row first, so row 0 reads the last string: with height 9,
                // row 0 reads cells[8] and row 8 reads cells[0].
                char cell = levelData.cells[Contance.height - 1 - row][column];
                if (cell == 'X')
                {
                    grid.gridData.gridType = GridData.GridType.NULL_GRID;
                }
                else if (cell == 'S')
                {
                    grid.gridData.gridStaticType = GridData.GridStaticType.SPAWNER_GRID;
                }
                else
                {
                    // When the key is missing, TryGetValue writes the default value, NONE, so '.'
                    // and any other letter give a plain grid.
                    DYNAMIC_CELLS.TryGetValue(cell, out grid.gridData.gridDynamicType);
                }
                gridList.Add(grid);
            }
        }
        if (levelData.portals != null)
        {
            // A pair on one row: the inlet at column colum (start), the outlet at column data (end).
            foreach (P_Portal pair in levelData.portals)
            {
                Portal inlet = AddPortal(GetGrid(pair.row, pair.colum), Portal.PortalType.INLET);
                Portal outlet = AddPortal(GetGrid(pair.row, pair.data), Portal.PortalType.OUTLET);
                inlet.portalMatched = outlet;
                outlet.portalMatched = inlet;
            }
        }
    }

    private Portal AddPortal(Grid grid, Portal.PortalType type)
    {
        // A portal makes the grid a PORTAL_GRID and replaces any spawner mark set from cells.
        grid.gridData.gridStaticType = GridData.GridStaticType.PORTAL_GRID;
        grid.portal = grid.gameObject.AddComponent<Portal>();
        grid.portal.portalType = type;
        grid.portal.grid = grid;
        return grid.portal;
    }

    private void CreateTiles()
    {
        Dictionary<int, P_Object> objects = new Dictionary<int, P_Object>();
        if (levelData.objects != null)
        {
            foreach (P_Object pObject in levelData.objects)
            {
                // Keyed by the same row * width + column index as gridList; a later entry for the
                // same cell replaces an earlier one.
                objects[pObject.row_Object * Contance.width + pObject.col_Object] = pObject;
            }
        }
        for (int i = 0; i < gridList.Count; i++)
        {
            Grid grid = gridList[i];
            if (grid.gridData.gridType == GridData.GridType.NULL_GRID)
            {
                continue;
            }
            P_Object pObject;
            if (!objects.TryGetValue(i, out pObject))
            {
                pObject = new P_Object { type_Object = "match_object", color_Object = "any", row_Object = grid.gridPosition.Row, col_Object = grid.gridPosition.Column };
            }
            Tile tile = tileSpawner.CreateNewTile(grid, pObject, grid.transform.position);
            if (tile != null)
            {
                // Passing animate false and then zeroing the local position puts the tile straight
                // onto its cell with no tween.
                grid.SetTile(tile, animate: false);
                tile.transform.localPosition = Vector3.zero;
            }
        }
        // A watermelon covers its origin and the three grids above and to the right of it.
        foreach (Grid grid in gridList)
        {
            Tile origin = grid.GetTile();
            if (origin == null || origin.tileData.tileModifierType != TileData.TileModifierType.watermelon_O)
            {
                continue;
            }
            // Only RIGHT, TOP and TOP_RIGHT are checked, and only watermelon_I tiles found there
            // are linked: each gets its origin in watermelon_Org, and the origin lists it in
            // watermelon_I, which HitObstacle uses.
            foreach (Grid.Direction direction in GameConstants.DIRECTIONS_CHECK_MATCHABLE_2X2)
            {
                Grid inside = grid.GetGridInDir(direction);
                if (inside != null && inside.GetTile() != null && inside.GetTile().tileData.tileModifierType == TileData.TileModifierType.watermelon_I)
                {
                    inside.GetTile().watermelon_Org = origin;
                    origin.watermelon_I.Add(inside.GetTile());
                }
            }
        }
    }

    public Grid GetGrid(int row, int column)
    {
        // The count check also gives null while gridList is still being filled. Example: with
        // width 8, row 2 column 3 is index 2 * 8 + 3 = 19.
        if (row < 0 || row >= Contance.height || column < 0 || column >= Contance.width || gridList.Count <= row * Contance.width + column)
        {
            return null;
        }
        return gridList[row * Contance.width + column];
    }

    // The grids whose tiles a reshuffle moves.
    public List<Grid> GetSwappableGrids()
    {
        List<Grid> grids = new List<Grid>();
        foreach (Grid grid in gridList)
        {
            if (grid.GetTile() != null && grid.GetTile().isSwappable)
            {
                grids.Add(grid);
            }
        }
        return grids;
    }

    #endregion

    #region Swap

    // Its caller, GamePlayController.UpdateInput, holds input back while processing or intercepted.
    public bool ProcessInput(List<Grid> grids, GameEnum.ProcessType processType = GameEnum.ProcessType.NONE)
    {
        // Only a SWAP of at least two grids is handled, and only the first two grids are used.
        if (processType != GameEnum.ProcessType.SWAP || grids == null || grids.Count < 2)
        {
            return false;
        }
        Grid grid1 = grids[0];
        Grid grid2 = grids[1];
        if (!mapConditionChecker.CheckSwappable(grid1, grid2))
        {
            return false;
        }
        // The swap is kept if either the line-of-three checker or the 2x2 checker finds a hit;
        // otherwise it is still animated and then undone.
        bool executable = mapConditionChecker.CheckSwapExecutable(grid1, grid2) || mapConditionCheckerMatch2x2.CheckSwapExecutable(grid1, grid2);
        HideHelp();
        StartCoroutine(SwapTiles(grid1, grid2, executable));
        return executable;
    }

    private IEnumerator SwapTiles(Grid grid1, Grid grid2, bool executable)
    {
        // Raising the count makes GamePlayController block input and the hint while the tiles
        // travel.
        GamePlayController.gamePlayController.gameInterceptorCount++;
        yield return SwapGridTiles(grid1, grid2);
        if (!executable)
        {
            // Swapped back.
            yield return SwapGridTiles(grid1, grid2);
        }
        // The count drops before StartProcessingPhase is called, but StartCoroutine runs
        // ProcessingPhase up to its first yield at once, which sets isProcessing, so input stays
        // blocked with no gap.
        GamePlayController.gamePlayController.gameInterceptorCount--;
        if (executable)
        {
            // Both orders run so each tile of the pair gets its own turn; a tile that the first
            // call's blast has already set clearing is skipped by the second call.
            ActivateSwappedTile(grid1, grid2);
            ActivateSwappedTile(grid2, grid1);
            StartProcessingPhase(true);
        }
    }

    private IEnumerator SwapGridTiles(Grid grid1, Grid grid2)
    {
        Tile tile1 = grid1.GetTile();
        Tile tile2 = grid2.GetTile();
        grid1.SetTile(tile2);
        grid2.SetTile(tile1);
        // Waits frame by frame until the 0.2 s moves that SetTile started on both tiles have
        // ended.
        while (tile1.isMoving || tile2.isMoving)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Two special tiles swapped together both go off; a rainbow or magnet goes off with the colour
    /// it was swapped with. A special tile swapped into a line goes off when the line is cleared.
    /// </summary>
    private void ActivateSwappedTile(Grid grid, Grid otherGrid)
    {
        Tile tile = grid.GetTile();
        Tile other = otherGrid.GetTile();
        // Only a special tile that is not already clearing can go off here, and only when another
        // tile is present.
        if (tile == null || other == null || tile.isOnClearingProcess || !tile.isSpecialActivable)
        {
            return;
        }
        // Rainbow and magnet need a colour, so they fire even when swapped with a plain gem; other
        // specials fire only when swapped with another special.
        bool colorSpecial = tile.tileData.tileType == TileData.TileType.rainbow || tile.tileData.tileType == TileData.TileType.magnet;
        if (other.isSpecialActivable || colorSpecial)
        {
            // Set before ActivateSpecial, so a blast that reaches this tile again stops at
            // ExecuteTile's first check.
            tile.isOnClearingProcess = true;
            // The colour is the other tile's when that tile is coloured; otherwise tileManager
            // supplies one for this grid.
            ActivateSpecial(tile, grid, other.isColored ? other.tileData.tileColor : tileManager.GetTileData(grid).tileColor);
            ClearTile(tile, grid);
        }
    }

    #endregion

    #region Clear

    /// <summary>
    /// A special tile goes off (unless activated already); a gem clears and hits the obstacles
    /// next to it when it was matched; an obstacle loses a layer; an ice cage breaks first.
    /// </summary>
    public void ExecuteTile(Tile tile, Grid grid, bool isMatched, bool isActivated)
    {
        if (tile == null || tile.isOnClearingProcess)
        {
            return;
        }
        // An ice cage takes the whole hit: the cage is removed and the tile stays on the board,
        // even when it is a special.
        if (tile.tileData.tileModifierType == TileData.TileModifierType.ice_cage)
        {
            tile.tileData.tileModifierType = TileData.TileModifierType.NULL;
            tile.SetTileData(tile.tileData);
            tile.SetEnhanceRender(null, false);
            return;
        }
        if (tile.isSpecialActivable && !isActivated)
        {
            // Set before the blast, so a chained blast that comes back to this tile returns at the
            // first check instead of firing it a second time.
            tile.isOnClearingProcess = true;
            ActivateSpecial(tile, grid, tile.isColored ? tile.tileData.tileColor : tileManager.GetTileData(grid).tileColor);
        }
        // A tile that is neither coloured nor special is an obstacle: HitObstacle takes off a
        // layer instead of clearing it outright.
        if (!tile.isColored && !tile.isSpecialActivable)
        {
            HitObstacle(tile);
            return;
        }
        // Only matched clears hit the obstacles beside them; blasts from specials pass isMatched
        // false. Each of the four orthogonal neighbours is hit if it cannot fall and is not
        // coloured, special or clearing.
        if (isMatched)
        {
            foreach (Grid.Direction direction in GameConstants.DIRECTIONS_SWAPPABLE)
            {
                Grid next = grid.GetGridInDir(direction);
                Tile nextTile = (next != null) ? next.GetTile() : null;
                if (nextTile != null && !nextTile.isDroppable && !nextTile.isColored && !nextTile.isSpecialActivable && !nextTile.isOnClearingProcess)
                {
                    HitObstacle(nextTile);
                }
            }
        }
        ClearTile(tile, grid);
    }

    private void ClearTile(Tile tile, Grid grid)
    {
        // A clear removes the whole dynamic layer at once: honey, ice or cracker becomes NONE
        // after its effect starts.
        if (grid != null && grid.gridData.gridDynamicType != GridData.GridDynamicType.NONE)
        {
            GamePlayController.gamePlayController.effectControll.CreateEffectDynamic(grid);
            grid.gridData.gridDynamicType = GridData.GridDynamicType.NONE;
        }
        tile.OnClear();
    }

    private void HitObstacle(Tile tile)
    {
        TileData.TileModifierType modifier = tile.tileData.tileModifierType;
        if (modifier == TileData.TileModifierType.color)
        {
            // Only coloured blasts count on colour sugar; their callers pass the colour.
            return;
        }
        // A hit on an inside watermelon piece lowers that piece's count, and the clear check below
        // is then made on the origin instead.
        if (modifier == TileData.TileModifierType.watermelon_I && tile.watermelon_Org != null)
        {
            tile.watermelon_Org.isMatch = true;
            tile.tileData.data--;
            tile.UpdateTileDisplay();
            tile = tile.watermelon_Org;
        }
        else if (modifier == TileData.TileModifierType.watermelon_O)
        {
            // The origin is marked, but its count is not lowered here.
            tile.isMatch = true;
            tile.UpdateTileDisplay();
        }
        else
        {
            // Example: an obstacle with data 3 goes to 2 and shows its effect; a later hit from 1
            // to 0 falls through to the clear below.
            tile.tileData.data--;
            if (tile.tileData.data > 0)
            {
                // Each layer shows its effect and counts as one order of the obstacle.
                GamePlayController.gamePlayController.effectControll.CreateEffectTileType(tile);
                tile.UpdateTileDisplay();
            }
        }
        // At zero, the linked inside pieces clear first and then the tile itself; a tile that is
        // already clearing is left alone.
        if (tile.tileData.data <= 0 && !tile.isOnClearingProcess)
        {
            foreach (Tile inside in tile.watermelon_I)
            {
                if (!inside.isOnClearingProcess)
                {
                    ClearTile(inside, inside.grid);
                }
            }
            ClearTile(tile, tile.grid);
        }
    }

    /// <summary>
    /// The specials without a class of their own go off here with their EffectController effect.
    /// </summary>
    private void ActivateSpecial(Tile tile, Grid grid, TileData.TileColor color)
    {
        // ClearRow, ClearLine and the colour branch call back into ExecuteTile, so any specials
        // they reach go off within this same call; types not listed here do nothing.
        switch (tile.tileData.tileType)
        {
        case TileData.TileType.bomb_breaker:
            BombBreaker.Activate(grid);
            break;
        case TileData.TileType.bomb_rainbow:
            BombRainbow.Activate(grid);
            break;
        case TileData.TileType.column_breaker:
            ColumnBreaker.Activate(grid);
            break;
        case TileData.TileType.x_breaker:
        case TileData.TileType.row_breaker:
            ClearRow(grid);
            if (tile.tileData.tileType == TileData.TileType.x_breaker)
            {
                ColumnBreaker.Activate(grid);
            }
            break;
        case TileData.TileType.rainbow:
        case TileData.TileType.magnet:
            foreach (Grid colorGrid in gridList)
            {
                Tile colorTile = colorGrid.GetTile();
                // Moving tiles are skipped, so a tile of that colour that is still falling
                // survives the blast.
                if (colorTile != null && colorTile.isColored && colorTile.tileData.tileColor == color && !colorTile.isMoving)
                {
                    ExecuteTile(colorTile, colorGrid, false, false);
                }
            }
            break;
        case TileData.TileType.x_rainbow:
            ClearLine(grid, Grid.Direction.TOP_LEFT);
            ClearLine(grid, Grid.Direction.TOP_RIGHT);
            ClearLine(grid, Grid.Direction.BOTTOM_LEFT);
            ClearLine(grid, Grid.Direction.BOTTOM_RIGHT);
            GamePlayController.gamePlayController.effectControll.CreateXRainBow(grid, 0.4f);
            break;
        }
    }

    /// <summary>
    /// Clears the row on both sides of grid, with a beam each way as long as the longer side plus
    /// the grid's own cell; grid keeps its tile.
    /// </summary>
    public void ClearRow(Grid grid)
    {
        EffectController effect = GamePlayController.gamePlayController.effectControll;
        // Example: on a board 8 wide, a grid at column 2 walks 2 grids to the left and 5 to the
        // right, so each beam is 6 cells long.
        int cells = Mathf.Max(ClearLine(grid, Grid.Direction.LEFT), ClearLine(grid, Grid.Direction.RIGHT)) + 1;
        effect.CreateEffectRowBreaker(grid, cells, 1, true);
        effect.CreateEffectRowBreaker(grid, cells, 1, false);
        SoundController.sound.ExplodeThunder(0.3f);
    }

    /// <summary>
    /// Executes every tile from grid outwards in one direction, over null grids to the board's
    /// edge; colour sugar counts the blast in the colour of the tile on grid. Returns the number
    /// of grids walked.
    /// </summary>
    private int ClearLine(Grid grid, Grid.Direction direction)
    {
        int count = 0;
        // The walk stops only at the board's edge; null grids, empty grids and moving or clearing
        // tiles are counted and passed over.
        for (Grid next = grid.GetGridInDir(direction); next != null; next = next.GetGridInDir(direction))
        {
            count++;
            Tile tile = next.GetTile();
            if (next.gridData.gridType == GridData.GridType.NULL_GRID || tile == null || tile.isMoving || tile.isOnClearingProcess)
            {
                continue;
            }
            ExecuteTile(tile, next, false, false);
            // ExecuteTile leaves colour sugar untouched because HitObstacle returns for it, so its
            // layer is taken here, only when the tile on grid is coloured, and its display is
            // given that colour's name.
            if (tile.tileData.tileModifierType == TileData.TileModifierType.color && grid.GetTile().isColored)
            {
                tile.tileData.data--;
                tile.UpdateTileDisplay(grid.GetTile().tileData.tileColor.ToString());
            }
        }
        return count;
    }

    #endregion

    #region Processing

    public void StartProcessingPhase(bool isSwap)
    {
        if (isProcessing)
        {
            processAgain = true;
            return;
        }
        StartCoroutine(ProcessingPhase());
    }

    /// <summary>
    /// Lets the clearing tiles go, drops and refills, clears every hit, and again until the filled
    /// board has no hit. A booster or a swapped special may have cleared tiles already.
    /// </summary>
    private IEnumerator ProcessingPhase()
    {
        // isProcessing holds input back; gameInterceptorCount stays the callers' (Booster lowers it after starting this).
        isProcessing = true;
        // The inner loop repeats until a filled board has no hit; the outer loop repeats when
        // StartProcessingPhase was called during the run.
        do
        {
            processAgain = false;
            List<Grid> hitGrids;
            do
            {
                yield return WaitForBoard();
                yield return FillBoard();
                hitGrids = GetHitGrids();
                foreach (Grid grid in hitGrids)
                {
                    // isMatched true makes these clears hit the obstacles next to them; the next
                    // pass's WaitForBoard waits for them to finish.
                    ExecuteTile(grid.GetTile(), grid, true, false);
                }
            }
            while (hitGrids.Count > 0);
        }
        while (processAgain);
        isProcessing = false;
        // dropFlag makes GamePlayController check the objectives and the available moves once, on
        // its next Update.
        GamePlayController.gamePlayController.dropFlag = true;
    }

    public List<Grid> GetHitGrids()
    {
        List<Grid> hitGrids = new List<Grid>();
        foreach (Grid grid in gridList)
        {
            // A run of four is found from two starts, for example columns 0 to 3 give 0,1,2 and
            // then 1,2,3; AddHitGrids keeps each grid only once.
            if (mapConditionChecker.CheckHitInGrid(grid))
            {
                // Only RIGHT and TOP are walked, so each line is found from its left or bottom
                // end.
                foreach (Grid.Direction direction in GameConstants.DIRECTIONS_CHECK_MATCHABLE3)
                {
                    Grid next1 = grid.GetGridInDir(direction);
                    Grid next2 = (next1 != null) ? next1.GetGridInDir(direction) : null;
                    if (next2 != null && Tile.CheckSameHit(grid.GetTile(), next1.GetTile(), next2.GetTile()))
                    {
                        AddHitGrids(hitGrids, grid, next1, next2);
                    }
                }
            }
            if (mapConditionCheckerMatch2x2.CheckHitInGrid(grid))
            {
                // A 2x2 hit is found from its bottom-left grid, which adds itself and its three
                // other cells.
                AddHitGrids(hitGrids, grid);
                foreach (Grid.Direction direction in GameConstants.DIRECTIONS_CHECK_MATCHABLE_2X2)
                {
                    AddHitGrids(hitGrids, grid.GetGridInDir(direction));
                }
            }
        }
        return hitGrids;
    }

    private static void AddHitGrids(List<Grid> hitGrids, params Grid[] grids)
    {
        foreach (Grid grid in grids)
        {
            // Keeps the list free of duplicates, so no grid is executed twice in one pass.
            if (!hitGrids.Contains(grid))
            {
                hitGrids.Add(grid);
            }
        }
    }

    // Until no tile on the board is moving or clearing.
    private IEnumerator WaitForBoard()
    {
        // After 5 seconds the wait ends even if some tile still reports moving or clearing, so a
        // flag that never drops cannot stall the turn.
        float endTime = Time.time + 5f;
        // At least one frame always passes, even when nothing is moving.
        yield return null;
        while (Time.time < endTime && gridList.Exists(grid => grid.GetTile() != null && (grid.GetTile().isMoving || grid.GetTile().isOnClearingProcess)))
        {
            yield return null;
        }
    }

    /// <summary>
    /// Straight drops, spawns and diagonal drops, until no empty grid can be reached.
    /// </summary>
    private IEnumerator FillBoard()
    {
        Grid.Direction direction = tileSpawner.gravitationDirection;
        while (true)
        {
            int emptyCount = CountEmptyGrids();
            if (emptyCount == 0)
            {
                yield break;
            }
            // Each round waits for the longer of the straight-drop and spawn times; the second
            // ShrinkTiles call's time is not added, and WaitForBoard covers its tiles while they
            // are still moving.
            float time = tileSpawner.ShrinkTiles(direction);
            time = Mathf.Max(time, tileSpawner.SpawnTiles(direction));
            tileSpawner.ShrinkTiles(direction, true);
            // Stops when a round neither filled a grid nor set a tile moving, so empty grids that
            // nothing can reach do not make this loop run forever.
            bool moved = CountEmptyGrids() < emptyCount || gridList.Exists(grid => grid.GetTile() != null && grid.GetTile().isMoving);
            if (!moved)
            {
                yield break;
            }
            yield return new WaitForSeconds(time);
            yield return WaitForBoard();
        }
    }

    private int CountEmptyGrids()
    {
        // NULL_GRID cells are never counted as empty.
        return gridList.FindAll(grid => grid.gridData.gridType != GridData.GridType.NULL_GRID && grid.GetTile() == null).Count;
    }

    #endregion

    #region Help

    /// <summary>
    /// Marks a possible swap: its two tiles pulse until HideHelp.
    /// </summary>
    public void SetHelpGrid(Grid grid1, Grid grid2)
    {
        // The old hint is cleared first, so only one pair pulses at a time.
        HideHelp();
        helpGrid1 = grid1;
        helpGrid2 = grid2;
        foreach (Grid grid in new Grid[] { grid1, grid2 })
        {
            // Scales between 1 and 1.1 in a ping-pong that repeats until it is cancelled.
            LeanTween.scale(grid.GetTile().gameObject, new Vector3(1.1f, 1.1f, 1f), 0.4f).setLoopPingPong().setRepeat(-1);
        }
    }

    public void HideHelp()
    {
        foreach (Grid grid in new Grid[] { helpGrid1, helpGrid2 })
        {
            Tile tile = (grid != null) ? grid.GetTile() : null;
            // Moving or clearing tiles are left alone because LeanTween.cancel stops every tween
            // on the object, including any tween that is moving it.
            if (tile != null && !tile.isMoving && !tile.isOnClearingProcess)
            {
                LeanTween.cancel(tile.gameObject);
                tile.transform.localScale = Vector3.one;
            }
        }
        // Both fields are cleared even when their tiles were skipped; GamePlayController looks for
        // a new hint only while helpGrid1 is null.
        helpGrid1 = null;
        helpGrid2 = null;
    }

    #endregion
}
