/*
 * Two IMapConditionChecker implementations judge moves on the grids held by MapController: one for
 * squares of four like tiles and one for lines of three. CheckAvailableMove scans gridList for a
 * swap that would create a match. When it finds one, it passes the two cells to SetHelpGrid and
 * stops, so the first pair found becomes the hint. CheckHitInGrid tests whether a cell already
 * starts a match. CheckSwapExecutable asks whether a requested swap would match by placing each
 * tile in the other's cell through CheckMatchSwap. Throughout, NULL_GRID cells and missing tiles
 * end a check, and ice_cage tiles are kept out of hints.
 */
using System.Collections.Generic;

/// <summary>
/// Rules for a mode where a match is a square: the origin cell plus the cells reached through
/// DIRECTIONS_CHECK_MATCHABLE_2X2 (and, for swaps, the corners in CORNER_ARRAY), all of one kind.
/// </summary>
public class MapConditionCheckerMatch2x2 : IMapConditionChecker
{
    /// <summary>
    /// Supplies gridList for the hint scan and receives the chosen hint pair through SetHelpGrid.
    /// </summary>
    private MapController mapController;

    // matching 판정을 할 때 사용되는 grid 들, 멤버변수로 가지고 있는 건 GC를 위해서
    private List<Grid> checkingGroup;

    public MapConditionCheckerMatch2x2(MapController mapCtrl)
    {
        mapController = mapCtrl;
        // Each CheckNormalGemMoveInGrid call clears and refills this list, so its contents mean
        // something only during that call; the capacity of 16 only presizes it.
        checkingGroup = new List<Grid>(16);
    }

    /// <summary>
    /// Returns true at the first grid, in gridList order, whose check succeeds; that check has
    /// already passed its pair to SetHelpGrid. The hint is therefore the first move found, not a
    /// chosen best one, and an empty gridList gives false.
    /// </summary>
    public bool CheckAvailableMove()
    {
        for (int i = 0; i < mapController.gridList.Count; i++)
        {
            Grid checkingGrid = mapController.gridList[i];

            if (CheckNormalGemMoveInGrid(checkingGrid))
                return true;
        }

        return false;
    }

    private bool CheckNormalGemMoveInGrid(Grid grid)
    {
        if (grid == null || grid.gridData.gridType == GridData.GridType.NULL_GRID)
            return false;

        Tile originTile = grid.GetTile();

        // A cell in an ice cage or carrying either watermelon modifier cannot anchor a square
        // hint, nor can a tile that is not hit.
        if (originTile == null || !originTile.isHit || originTile.tileData.tileModifierType == TileData.TileModifierType.ice_cage
            || originTile.tileData.tileModifierType == TileData.TileModifierType.watermelon_O || originTile.tileData.tileModifierType == TileData.TileModifierType.watermelon_I)
            return false;

        checkingGroup.Clear();
        checkingGroup.Add(grid);

        // Gathers the origin and its square partners in list order and stops at the first missing,
        // NULL_GRID or unswappable cell, so one gap also drops every later direction.
        for (int i = 0; i < GameConstants.DIRECTIONS_CHECK_MATCHABLE_2X2.Count; i++)
        {
            Grid.Direction currDir = GameConstants.DIRECTIONS_CHECK_MATCHABLE_2X2[i];

            Grid nextGrid = grid.GetGridInDir(currDir);
            if (nextGrid == null || nextGrid.gridData.gridType == GridData.GridType.NULL_GRID)
                break;

            Tile nextTile = nextGrid.GetTile();
            if (nextTile == null || !nextTile.isSwappable)
                break;

            checkingGroup.Add(nextGrid);
        }

        // Without four gathered cells there is no square to complete from this origin.
        if (checkingGroup.Count < 4)
            return false;

        // For each member i, checkingCount is the number of members of i's kind, i included. With
        // at least three, the mismatching member j is the odd cell, wherever it stands in the list.
        for (int i = 0; i < checkingGroup.Count; i++)
        {
            // Counts the group members of i's kind, i included, because the inner loop also visits
            // k == i.
            int checkingCount = 0;
            for (int k = 0; k < checkingGroup.Count; k++)
                if (Tile.CheckSameHit(checkingGroup[i].GetTile(), checkingGroup[k].GetTile()))
                    checkingCount++;

            for (int j = 0; j < checkingGroup.Count; j++)
            {
                if (i == j)
                    continue;

                Tile gridTile1 = checkingGroup[i].GetTile();
                Tile gridTile2 = checkingGroup[j].GetTile();

                if (!Tile.CheckSameHit(gridTile1, gridTile2))
                {
                    //2x2 에서는 if (checkingCount == 2) 가 아니라
                    if (checkingCount >= 3) // 3x3 에서는 if (checkingCount == 2) 이다.
                    {
                        // j holds the odd tile and i one of the majority, so the hint brings a
                        // tile of i's kind from outside into j's cell. Example: group red, red,
                        // red, blue with i = 0 gives checkingCount 3, and j = 3 (blue) mismatches.
                        // The cells beside blue are then searched for a red.
                        Grid checkingGrid1 = checkingGroup[j];
                        Grid checkingGrid2 = checkingGroup[i];

                        for (int k = 0; k < GameConstants.DIRECTIONS_SWAPPABLE.Count; k++)
                        {
                            Grid.Direction directionToCheck1 = GameConstants.DIRECTIONS_SWAPPABLE[k];

                            Grid nextGrid = checkingGrid1.GetGridInDir(directionToCheck1);
                            // Cells inside the square are skipped, because swapping two of them
                            // only reshuffles the same four tiles.
                            if (nextGrid != null && nextGrid.gridData.gridType != GridData.GridType.NULL_GRID && !checkingGroup.Contains(nextGrid))
                            {
                                Tile nextTile = nextGrid.GetTile();

                                // The outside tile must be hit, swappable and of i's kind, and
                                // neither it nor i's tile may be in an ice cage.
                                if (nextTile != null && nextTile.isHit && nextTile.isSwappable
                                    && Tile.CheckSameHit(checkingGrid2.GetTile(), nextTile)
                                    && checkingGrid2.GetTile().tileData.tileModifierType != TileData.TileModifierType.ice_cage && nextTile.tileData.tileModifierType != TileData.TileModifierType.ice_cage )
                                {
                                    // The hint is the odd cell plus the outside neighbour, whose
                                    // swap would complete the square.
                                    mapController.SetHelpGrid(checkingGrid1, nextGrid);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True only when grid anchors a finished square: each partner along
    /// DIRECTIONS_CHECK_MATCHABLE_2X2 must exist, be hit and share the origin's kind, and the first
    /// failure returns false. A square in which this cell sits in another position is seen only
    /// when its own origin is checked.
    /// </summary>
    public bool CheckHitInGrid(Grid grid)
    {
        if (grid == null || grid.gridData.gridType == GridData.GridType.NULL_GRID)
            return false;

        Tile originTile = grid.GetTile();

        if (originTile == null || !originTile.isHit)
            return false;

        List<Tile> checkingTiles = new List<Tile>();
        checkingTiles.Add(originTile);
        bool result = true;

        for (int i = 0; i < GameConstants.DIRECTIONS_CHECK_MATCHABLE_2X2.Count; i++)
        {
            // 2x2
            Grid.Direction currDir = GameConstants.DIRECTIONS_CHECK_MATCHABLE_2X2[i];
            Grid nextGrid = grid.GetGridInDir(currDir);
            if (nextGrid == null || nextGrid.gridData.gridType == GridData.GridType.NULL_GRID)
                return false;

            Tile nextTile = nextGrid.GetTile();
            if (nextTile == null || !nextTile.isHit)
                return false;

            if (!Tile.CheckSameHit(originTile, nextTile))
                return false;

            result = result && true;
        }

        // Reached only when every partner passed; with an empty direction list it would hold for
        // any hit tile.
        return result;
    }

    /// <summary>
    /// Under this checker every pair is reported as not swappable, whatever the tiles.
    /// </summary>
    public bool CheckSwappable(Grid grid1, Grid grid2)
    {
        return false;
    }

    /// <summary>
    /// A swap is executable when either tile, placed in the other's cell, would complete a square
    /// there. comeDir is what GetDirOfGrid gives for the tile's old cell seen from the target.
    /// </summary>
    public bool CheckSwapExecutable(Grid grid1, Grid grid2)
    {
        if (grid1 == null || grid2 == null
            || grid1.gridData.gridType == GridData.GridType.NULL_GRID || grid2.gridData.gridType == GridData.GridType.NULL_GRID)
            return false;

        Tile tileInGrid1 = grid1.GetTile();
        Tile tileInGrid2 = grid2.GetTile();

        return (tileInGrid1 != null) && (tileInGrid2 != null)
            && (CheckMatchSwap(grid1.GetTile(), grid2, grid2.GetDirOfGrid(grid1))
                || CheckMatchSwap(grid2.GetTile(), grid1, grid1.GetDirOfGrid(grid2)));
    }

    /// <summary>
    /// A missing tile or one that is not hit can never match, so the corner search is skipped for
    /// it.
    /// </summary>
    public bool CheckMatchSwap(Tile testTile, Grid targetGrid, Grid.Direction comeDir)
    {
        return (testTile != null) && testTile.isHit && CheckMatchNormalSwap(testTile, targetGrid, comeDir);
    }

    /// <summary>
    /// Each CORNER_ARRAY entry lists the directions of the partner cells of one possible square
    /// around targetGrid. The test tile matches when, for some entry, every listed cell exists, is
    /// hit and shares its kind.
    /// </summary>
    private bool CheckMatchNormalSwap(Tile testTile, Grid targetGrid, Grid.Direction comeDir)
    {
        bool result = false;

        for (int i = 0; i < GameConstants.CORNER_ARRAY.Length; i++)
        {
            List<Grid.Direction> currCorner = GameConstants.CORNER_ARRAY[i];

            for (int j = 0; j < currCorner.Count; j++)
            {

                Grid.Direction direction = currCorner[j];

                // 들어온 방향으로의 체크는 생략
                if (direction == comeDir)
                {
                    result = false;
                    break;
                }

                Grid gridToCheck = targetGrid.GetGridInDir(direction);
                // Grid 없는 경우 탈출
                if (gridToCheck == null || gridToCheck.gridData.gridType == GridData.GridType.NULL_GRID)
                {
                    result = false;
                    break;
                }

                Tile tileToCheck = gridToCheck.GetTile();

                if(tileToCheck == null || !tileToCheck.isHit)
                {
                    result = false;
                    break;
                }

                if(!Tile.CheckSameHit(testTile, tileToCheck))
                {
                    result = false;
                    break;
                }

                // Set after each passing cell, so it ends true only when the loop finishes without
                // a break, that is when the whole corner matched.
                result = true;
            }

            if (result)
                return true;
        }

        // Only reached after no corner matched, since a matching corner returns at once, so the
        // value here is false.
        return result;
    }
}

/// <summary>
/// Rules for three-in-a-row matching, plus swaps that involve booster tiles (special, rainbow and
/// magnet).
/// </summary>
public class MapConditionCheckerMatch3 : IMapConditionChecker
{
    private MapController mapController;

    // matching 판정을 할 때 사용되는 grid 들, 멤버변수로 가지고 있는 건 GC를 위해서
    private List<Grid> checkingGroup;

    public MapConditionCheckerMatch3(MapController mc)
    {
        mapController = mc;
        // Holds the three cells of the line under examination in CheckNormalGemMoveInGrid and is
        // cleared for each direction.
        checkingGroup = new List<Grid>(16);
    }

    /// <summary>
    /// The booster swaps of all grids are searched before any normal move, so when both exist the
    /// hint is a booster swap.
    /// </summary>
    public bool CheckAvailableMove()
    {
        // booster Item 중에 바꿀 수 있는 item 이 있는지 체크하고
        for (int i = 0; i < mapController.gridList.Count; i++)
        {
            Grid checkingGrid = mapController.gridList[i];

            if (CheckToSwapBoosterItem(checkingGrid))
                return true;
        }

        // normal gem 중에 움직일 수 있는 gem 이 있는지 체크하고
        for (int i = 0; i < mapController.gridList.Count; i++)
        {
            Grid checkingGrid = mapController.gridList[i];

            if (CheckNormalGemMoveInGrid(checkingGrid))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Looks for a neighbour that a special-activable tile outside an ice cage can be swapped with,
    /// and records the first one found as the hint.
    /// </summary>
    private bool CheckToSwapBoosterItem(Grid grid)
    {
        if (grid == null || grid.gridData.gridType == GridData.GridType.NULL_GRID)
            return false;

        Tile originTile = grid.GetTile();
        if (originTile == null || !originTile.isSpecialActivable
            || originTile.tileData.tileModifierType == TileData.TileModifierType.ice_cage) // 수박은 스페셜 젬과 스왑 가능
        {
            return false;
        }

        for (int i = 0; i < GameConstants.DIRECTIONS_SWAPPABLE.Count; i++)
        {
            Grid.Direction currDir = GameConstants.DIRECTIONS_SWAPPABLE[i];

            Grid nextGrid = grid.GetGridInDir(currDir);
            if (nextGrid != null && nextGrid.gridData.gridType != GridData.GridType.NULL_GRID)
            {
                Tile nextTile = nextGrid.GetTile();
                if (nextTile != null)
                {
                    // Rainbow and magnet need a plain neighbour that is colored, hit and
                    // swappable. Any other special tile needs a neighbour that is itself
                    // special-activable. These cases follow the booster cases in
                    // CheckSwapExecutable.
                    if (originTile.tileData.tileType == TileData.TileType.rainbow || originTile.tileData.tileType == TileData.TileType.magnet)
                    {
                        // 그 다음 grid에 있는게 일반 젬이면 swap 가능하니까
                        if (nextTile.isSwappable && nextTile.isColored && nextTile.isHit
                            && grid.GetTile().tileData.tileModifierType != TileData.TileModifierType.ice_cage && nextGrid.GetTile().tileData.tileModifierType != TileData.TileModifierType.ice_cage)
                        {
                            mapController.SetHelpGrid(grid, nextGrid);
                            return true;
                        }
                    }
                    else
                    {
                        if (nextTile.isSpecialActivable
                            && grid.GetTile().tileData.tileModifierType != TileData.TileModifierType.ice_cage && nextGrid.GetTile().tileData.tileModifierType != TileData.TileModifierType.ice_cage)
                        {
                            mapController.SetHelpGrid(grid, nextGrid);
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// For each direction this method builds a line of three cells starting at grid and finds the
    /// one tile that differs from the other two. It then searches around that cell for an outside
    /// tile of the majority kind that could be swapped in.
    /// </summary>
    private bool CheckNormalGemMoveInGrid(Grid grid)
    {
        // 비활성된 grid 이거나 none hit 이면 확인할 필요 없으니 리턴
        if (grid == null || grid.gridData.gridType == GridData.GridType.NULL_GRID)
            return false;

        Tile originTile = grid.GetTile();

        // The origin only needs to be hit, while the two cells that follow it must hold swappable
        // tiles.
        if (originTile == null || !originTile.isHit)
            return false;

        // 현재 체크 하는 블록과 인접한 블록이 move 후에 match가 될 수 있는지 체킹을 한다.
        for (int i = 0; i < GameConstants.DIRECTIONS_CHECK_MATCHABLE3.Count; i++)
        {
            Grid.Direction currDir = GameConstants.DIRECTIONS_CHECK_MATCHABLE3[i];

            checkingGroup.Clear();
            checkingGroup.Add(grid);

            Grid nextGrid = grid.GetGridInDir(currDir);
            if (nextGrid != null && nextGrid.gridData.gridType != GridData.GridType.NULL_GRID)
            {
                Tile nextTile = nextGrid.GetTile();
                if (nextTile != null && nextTile.isSwappable)
                {
                    checkingGroup.Add(nextGrid);

                    Grid nextGrid1 = nextGrid.GetGridInDir(currDir);
                    if (nextGrid1 != null && nextGrid1.gridData.gridType != GridData.GridType.NULL_GRID)
                    {
                        Tile nextTile1 = nextGrid1.GetTile();
                        if (nextTile1 != null && nextTile1.isSwappable)
                        {
                            checkingGroup.Add(nextGrid1);

                            // checkingTargetGrid becomes the cell to refill, and swapTargetGrid a
                            // cell whose tile gives the wanted kind.
                            Grid checkingTargetGrid = null;
                            Grid swapTargetGrid = null;

                            // Example: red, red, blue along currDir takes this branch. Blue's cell
                            // nextGrid1 is to be refilled, and grid's red is the kind sought.
                            // Blue, red, red takes the next branch, and red, blue, red the last.
                            if (Tile.CheckSameHit(originTile, nextTile))
                            {
                                checkingTargetGrid = nextGrid1;
                                swapTargetGrid = grid;
                            }
                            else if (Tile.CheckSameHit(nextTile, nextTile1))
                            {
                                checkingTargetGrid = grid;
                                swapTargetGrid = nextGrid;
                            }
                            else if (Tile.CheckSameHit(originTile, nextTile1))
                            {
                                checkingTargetGrid = nextGrid;
                                swapTargetGrid = nextGrid1;
                            }

                            // When all three tiles differ, no branch applies and this direction
                            // gives no hint.
                            if (checkingTargetGrid != null && swapTargetGrid != null)
                            {
                                for (int j = 0; j < GameConstants.DIRECTIONS_SWAPPABLE.Count; j++)
                                {
                                    Grid.Direction directionToCheck = GameConstants.DIRECTIONS_SWAPPABLE[j];

                                    Grid nextGridCheck = checkingTargetGrid.GetGridInDir(directionToCheck);
                                    // Cells of the line itself are skipped, since swapping within
                                    // it cannot bring in a new tile.
                                    if (nextGridCheck != null && nextGridCheck.gridData.gridType != GridData.GridType.NULL_GRID && !checkingGroup.Contains(nextGridCheck))
                                    {
                                        Tile nextGridTile = nextGridCheck.GetTile();

                                        if (nextGridTile != null && nextGridTile.isHit && nextGridTile.isSwappable
                                            && Tile.CheckSameHit(swapTargetGrid.GetTile(), nextGridTile)
                                            && checkingTargetGrid.GetTile().tileData.tileModifierType != TileData.TileModifierType.ice_cage && nextGridCheck.GetTile().tileData.tileModifierType != TileData.TileModifierType.ice_cage)
                                        {
                                            // The hint pairs the odd cell with the outside
                                            // neighbour whose swap makes three in a row.
                                            mapController.SetHelpGrid(checkingTargetGrid, nextGridCheck);
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Tests only lines of three that start at grid and run along a listed direction. Returns true
    /// on the first line whose three tiles are hit and of one kind.
    /// </summary>
    public bool CheckHitInGrid(Grid grid)
    {
        if (grid == null || grid.gridData.gridType == GridData.GridType.NULL_GRID)
            return false;

        Tile originTile = grid.GetTile();

        if (originTile == null || !originTile.isHit)
            return false;

        for (int i = 0; i < GameConstants.DIRECTIONS_CHECK_MATCHABLE3.Count; i++)
        {
            Grid.Direction currDir = GameConstants.DIRECTIONS_CHECK_MATCHABLE3[i];

            Grid nextGrid1 = grid.GetGridInDir(currDir);
            if (nextGrid1 != null && nextGrid1.gridData.gridType != GridData.GridType.NULL_GRID)
            {
                Tile nextTile1 = nextGrid1.GetTile();
                if (nextTile1 != null && nextTile1.isHit)
                {
                    Grid nextGrid2 = nextGrid1.GetGridInDir(currDir);
                    if (nextGrid2 != null && nextGrid2.gridData.gridType != GridData.GridType.NULL_GRID)
                    {
                        Tile nextTile2 = nextGrid2.GetTile();
                        if (nextTile2 != null && nextTile2.isHit && Tile.CheckSameHit(originTile, nextTile1, nextTile2))
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The relation between the cells is checked first: a pair whose direction is not in
    /// DIRECTIONS_SWAPPABLE is refused, whatever its tiles.
    /// </summary>
    public bool CheckSwappable(Grid grid1, Grid grid2)
    {
        if (grid1 == null || grid2 == null || grid1.gridData.gridType == GridData.GridType.NULL_GRID || grid2.gridData.gridType == GridData.GridType.NULL_GRID)
            return false;

        Grid.Direction dirToCheck = grid1.GetDirOfGrid(grid2);

        // 스왑할 수 있는 방향이 아니면 리턴
        if (!GameConstants.DIRECTIONS_SWAPPABLE.Contains(dirToCheck))
            return false;

        Tile tile1 = grid1.GetTile();
        Tile tile2 = grid2.GetTile();

        // Both tiles must be swappable, not moving and not being cleared.
        return (tile1 != null) && (tile2 != null) && (tile1.isSwappable && tile2.isSwappable && !tile1.isMoving && !tile2.isMoving
            && !tile1.isOnClearingProcess && !tile2.isOnClearingProcess && tile1.isSwappable && tile2.isSwappable);
    }

    /// <summary>
    /// Accepts, in this order, a swap that makes a normal line of three either way, a swap of two
    /// special tiles, and a rainbow or magnet swapped with a colored, hit tile.
    /// </summary>
    public bool CheckSwapExecutable(Grid grid1, Grid grid2)
    {
        if (grid1 == null || grid2 == null || grid1.gridData.gridType == GridData.GridType.NULL_GRID || grid2.gridData.gridType == GridData.GridType.NULL_GRID)
            return false;

        Tile tileInGrid1 = grid1.GetTile();
        Tile tileInGrid2 = grid2.GetTile();

        if (tileInGrid1 == null || tileInGrid2 == null)
            return false;

        if (CheckMatchSwap(grid1.GetTile(), grid2, grid2.GetDirOfGrid(grid1))
            || CheckMatchSwap(grid2.GetTile(), grid1, grid1.GetDirOfGrid(grid2)))
        {
            return true;
        }

        //SPECIAL 끼리 swap 인 경우
        if (tileInGrid1.isSpecialActivable && tileInGrid2.isSpecialActivable)
        {
            return true;
        }

        // rainbow 타일을 일반 젬색상 한정으로 스왑할 수 있, col type 또한 일반 젬색상 한정으로 교채 가능
        if ((tileInGrid1.tileData.tileType == TileData.TileType.rainbow
            || tileInGrid2.tileData.tileType == TileData.TileType.rainbow
            || tileInGrid1.tileData.tileType == TileData.TileType.magnet
            || tileInGrid2.tileData.tileType == TileData.TileType.magnet))
        {
            // tileToCheck is the partner of the rainbow or magnet. If grid1 holds one, it is
            // grid2's tile, whatever grid2 holds. Example: a rainbow in grid1 and a colored, hit
            // gem in grid2 gives true.
            Tile tileToCheck;
            if (tileInGrid1.tileData.tileType == TileData.TileType.rainbow
                || tileInGrid1.tileData.tileType == TileData.TileType.magnet)
            {
                tileToCheck = tileInGrid2;
            }
            else
            {
                tileToCheck = tileInGrid1;
            }
            if (tileToCheck.isColored && tileToCheck.isHit)
            {
                return true;
            }
        }

        return false;
    }

    public bool CheckMatchSwap(Tile testTile, Grid targetGrid, Grid.Direction comeDir)
    {
        return (testTile != null) && testTile.isHit && CheckMatchNormalSwap(testTile, targetGrid, comeDir);
    }

    /// <summary>
    /// For each direction it counts like, hit tiles outward from targetGrid in that direction and
    /// in its opposite. The test tile itself is not counted, so a count of 2 means a line of three.
    /// Example: one matching tile on one side and one on the other give count 2 and a match.
    /// </summary>
    private bool CheckMatchNormalSwap(Tile testTile, Grid targetGrid, Grid.Direction comeDir)
    {
        bool result = false;
        int maxCount = 0;
        int countMoreThan3 = 0;

        for (int index = 0; index < GameConstants.DIRECTIONS_CHECK_MATCHABLE3.Count; index++)
        {
            //방향으로 체크진행
            int count = 0;

            Grid.Direction currDir = GameConstants.DIRECTIONS_CHECK_MATCHABLE3[index];

            //들어온 방향 제외
            if (currDir != comeDir)
            {
                //대상타일 해당방향으로 진행
                Grid currGrid = targetGrid.GetGridInDir(currDir);
                // Only NORMAL grids carry a run, which is stricter than the NULL_GRID test used
                // elsewhere; a cell of any other type ends the walk.
                while (currGrid != null && currGrid.gridData.gridType == GridData.GridType.NORMAL)

                {
                    Tile currTile = currGrid.GetTile();
                    if (currTile != null && currTile.isHit && Tile.CheckSameHit(testTile, currTile))
                    {
                        count++;
                    }
                    else
                    {
                        break;
                    }

                    //while문 진행용
                    currGrid = currGrid.GetGridInDir(currDir);
                }
            }

            //반대방향으로 체크
            currDir = Grid.GetOpposedDir(currDir);


            if (currDir != comeDir)
            {
                Grid currGrid = targetGrid.GetGridInDir(currDir);
                while (currGrid != null && currGrid.gridData.gridType == GridData.GridType.NORMAL)
                {
                    Tile currTile = currGrid.GetTile();
                    if (currTile != null && currTile.isHit && Tile.CheckSameHit(testTile, currTile))
                    {
                        count++;
                    }
                    else
                    {
						break;
                    }

                    currGrid = currGrid.GetGridInDir(currDir);
                }
            }

            if (count > maxCount)
            {
                maxCount = count;
            }

            //3이상인 체크된 개수
            if (count > 2)
            {
                countMoreThan3++;
            }
        }

        //구슬포함하지 않은 3매치가 한개이상체크
        if (maxCount >= 2)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Returns true as soon as, on some side of targetGrid other than comeDir, the next two cells
    /// hold tiles that CheckSameColor calls alike. Unlike the normal check, it ignores isHit and
    /// never compares them with testTile.
    /// </summary>
    private bool TestColorMatchWildCard(Tile testTile, Grid targetGrid, Grid.Direction comeDir)
    {
        int maxCount = 0;
        int countMoreThan3 = 0;
        for (int index = 0; index < GameConstants.DIRECTIONS_CHECK_MATCHABLE3.Count; index++)
        {
            //방향으로 체크진행
            int count = 0;
            Grid.Direction currDir = GameConstants.DIRECTIONS_CHECK_MATCHABLE3[index];

            //들어온 방향 제외
            if (currDir != comeDir)
            {
                //대상타일 해당방향으로 진행
                Grid currGrid = targetGrid.GetGridInDir(currDir);
                Grid currGrid2 = currGrid.GetGridInDir(currDir);

                if (currGrid != null && currGrid2 != null)
                {
                    Tile currTile = currGrid.GetTile();
                    Tile currTile2 = currGrid2.GetTile();

                    if (currTile != null && currTile2 != null && Tile.CheckSameColor(currTile, currTile2))
                    {
                        return true;
                    }
                }
            }

            //반대방향으로 체크
            currDir = (Grid.Direction)(Grid.DIR_NUM - (int)currDir);

            if (currDir != comeDir)
            {
                Grid currGrid = targetGrid.GetGridInDir(currDir);
                Grid currGrid2 = currGrid.GetGridInDir(currDir);

                if (currGrid != null && currGrid2 != null)
                {
                    Tile currTile = currGrid.GetTile();
                    Tile currTile2 = currGrid2.GetTile();

                    if (currTile != null && currTile2 != null && Tile.CheckSameColor(currTile, currTile2))
                    {
                        return true;
                    }
                }
            }

            if (count > maxCount)
            {
                maxCount = count;
            }

            //3이상인 체크된 개수
            if (count > 2)
            {
                countMoreThan3++;
            }
        }
        // Reached when no side held a same-colored pair.
        return false;
    }
}
