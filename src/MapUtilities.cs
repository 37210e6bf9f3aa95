/*
 * Static helpers that turn grid directions into ordered lists of cell ids and indexes, find the
 * cells where a traversal begins, and pick random grids or tiles. Ids use a fixed layout of 9 rows
 * by 8 columns, with id = row * 8 + col, so ids run from 0 to 71. GetStartedIndexList returns
 * positions in gridList. GetIndexListFromStartedIndex walks from those positions, following
 * portals, to build a visiting order, and falls back to GetIndexList when it has no start list.
 * The three random pickers share one pattern: up to 200 draws with replacement, keeping the first
 * element that passes their checks.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * Direction của gridList: cố định
 *  Top              
 * Left    Right         
 *  Bottom     
 */
public static class MapUtilities
{
    /// <summary>
    /// Returns all 72 ids in an order set by direction: column by column or row by row, forwards or
    /// backwards. For example, BOTTOM starts 0, 8, 16 ... 64, then 1, 9 ..., and TOP_RIGHT starts
    /// 71, 63 ... 7, then 70.
    /// </summary>
    public static List<int> GetIDList(Grid.Direction direction)
    {
        List<int> idList = new List<int>();

        switch (direction)
        {
            // Column-major order with both columns and rows ascending; BOTTOM_LEFT shares this
            // order.
            case Grid.Direction.BOTTOM:
            case Grid.Direction.BOTTOM_LEFT:
                {
                    for (int col = 0; col < 8; col++)
                    {
                        for (int row = 0; row < 9; row++)
                        {
                            idList.Add(row * 8 + col);
                        }
                    }
                }
                break;
            // Columns ascending, rows from 8 down to 0: 64, 56 ... 0, then 65, 57 ...
            case Grid.Direction.BOTTOM_RIGHT:
                {
                    for (int col = 0; col < 8; col++)
                    {
                        for (int row = 9 - 1; row >= 0; row--)
                        {
                            idList.Add(row * 8 + col);
                        }
                    }
                }
                break;
            // CENTER adds nothing, so the caller gets an empty list.
            case Grid.Direction.CENTER:
                break;
            // Row-major ascending order: 0, 1 ... 71.
            case Grid.Direction.LEFT:
                {
                    for (int row = 0; row < 9; row++)
                    {
                        for (int col = 0; col < 8; col++)
                        {
                            idList.Add(row * 8 + col);
                        }
                    }
                }
                break;
            // Rows from 8 down, columns ascending: 64 ... 71, then 56 ... 63.
            case Grid.Direction.RIGHT:
                {
                    for (int row = 9 - 1; row >= 0; row--)
                    {
                        for (int col = 0; col < 8; col++)
                        {
                            idList.Add(row * 8 + col);
                        }
                    }
                }
                break;
            // Columns from 7 down, rows ascending: 7, 15 ... 71, then 6, 14 ...
            case Grid.Direction.TOP:
            case Grid.Direction.TOP_LEFT:
                {
                    for (int col = 8 - 1; col >= 0; col--)
                    {
                        for (int row = 0; row < 9; row++)
                        {
                            idList.Add(row * 8 + col);
                        }
                    }
                }
                break;
            case Grid.Direction.TOP_RIGHT:
                {
                    for (int col = 8 - 1; col >= 0; col--)
                    {
                        for (int row = 9 - 1; row >= 0; row--)
                        {
                            idList.Add(row * 8 + col);
                        }
                    }
                }
                break;
            // Any other direction gets the same row-major order as LEFT.
            default:
                {
                    for (int row = 0; row < 9; row++)
                    {
                        for (int col = 0; col < 8; col++)
                        {
                            idList.Add(row * 8 + col);
                        }
                    }
                }
                break;
        }

        return idList;
    }

    /// <summary>
    /// Lấy index list
    /// </summary>
    public static List<int> GetIndexList(int width, int height, Grid.Direction direction)
    {
        List<int> indexList = new List<int>();

        // Sizes out of range fall back to 9 wide and 8 high, so width 0 becomes 9 and height 12
        // becomes 8.
        if (width > 9 || width <= 0)
        {
            width = 9;
        }

        if (height > 8 || height <= 0)
        {
            height = 8;
        }

        // Both branches emit row-major indexes from 0 to width * height - 1, so the direction does
        // not change the result; width 3 and height 2 give 0 ... 5.
        if (direction == Grid.Direction.BOTTOM || direction == Grid.Direction.BOTTOM_LEFT)
        {
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    indexList.Add(row * width + col);
                }
            }
        }
        else
        {
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    indexList.Add(row * width + col);
                }
            }
        }

        return indexList;
    }

    /// <summary>
    /// Builds a visiting order by walking from each start position in the direction opposite to
    /// direction. It records row * Contance.width + column for every cell that is not a NULL_GRID.
    /// Every value in startedIndexList must be a valid index into gridList. When either list is
    /// null or empty, it returns GetIndexList for the constant board size instead.
    /// </summary>
    public static List<int> GetIndexListFromStartedIndex(List<Grid> gridList, List<int> startedIndexList, Grid.Direction direction)
    {
        List<int> indexList = new List<int>();

        if (gridList != null && gridList.Count > 0 && startedIndexList != null && startedIndexList.Count > 0)
        {
            Grid.Direction opposedDir = Grid.GetOpposedDir(direction);

            for (int i = 0; i < startedIndexList.Count; i++)
            {
                Grid curGrid = gridList[startedIndexList[i]];
                while (curGrid != null)
                {
                    if (curGrid.gridData.gridType != GridData.GridType.NULL_GRID)
                    {
                        indexList.Add(curGrid.gridPosition.Row * Contance.width + curGrid.gridPosition.Column);
                    }

                    // A portal outlet with a matched portal makes the walk jump to the matched
                    // grid instead of the next neighbour.
                    if (curGrid.gridData.gridStaticType == GridData.GridStaticType.PORTAL_GRID && curGrid.portal != null && curGrid.portal.portalType == Portal.PortalType.OUTLET 
                        && curGrid.portal.portalMatched != null && curGrid.portal.portalMatched.grid != null)
                    {
                        curGrid = curGrid.portal.portalMatched.grid;
                    }
                    else
                    {
                        curGrid = curGrid.GetGridInDir(opposedDir);
                    }

                    // The walk ends at the board edge or on reaching a grid marked isBottom.
                    // Because this test comes after the move, that grid itself is not recorded.
                    if (curGrid == null || curGrid.isBottom)
                    {
                        break;
                    }
                }
            }
        }
        else
        {
            indexList = GetIndexList(Contance.width, Contance.height, direction);
        }

        return indexList;
    }

    /// <summary>
    /// Danh sách các ô xuất phát của ô nằm ở vị trí dir. VD: Dir = Bottom => danh sách xuất phát từ các ô bên trên.
    /// </summary>
    public static List<int> GetStartedIndexList(List<Grid> gridList, Grid.Direction direction)
    {
        // Collects positions in gridList where nothing lies in direction, or where a run of
        // NULL_GRID cells in direction ends at the edge or at a spawner grid. Null entries,
        // NULL_GRID cells and portal outlets are never start cells.
        List<int> startedIndexList = new List<int>();

        // Returns null here, not an empty list.
        if (gridList == null || gridList.Count < 1)
        {
            return null;
        }

        for (int i = 0; i < gridList.Count; i++)
        {
            Grid curGrid = gridList[i];

            if (curGrid == null || curGrid.gridData.gridType == GridData.GridType.NULL_GRID)
            {
                continue;
            }

            // Cổng ra thì ko cần xét
            if (curGrid.gridData.gridStaticType == GridData.GridStaticType.PORTAL_GRID && curGrid.portal != null && curGrid.portal.portalType == Portal.PortalType.OUTLET)
            {
                continue;
            }

            // A non-NULL_GRID neighbour directly in direction rules the cell out, even when that
            // neighbour is a spawner. The spawner test below applies only after a gap of NULL_GRID
            // cells.
            Grid upGrid = curGrid.GetGridInDir(direction);
            if (upGrid != null && upGrid.gridData.gridType != GridData.GridType.NULL_GRID)
            {
                continue;
            }

            bool isStartCell = false;

            if (upGrid == null)
            {
                isStartCell = true;
            }

            // Skips over NULL_GRID cells. Example: if the neighbour is a NULL_GRID and the cell
            // after it is a spawner, this is a start cell; if that cell is an ordinary cell, it is
            // not; running off the board makes it a start cell. The spawner test comes first, so a
            // spawner counts whatever its gridType.
            while (upGrid != null && upGrid.gridData.gridType == GridData.GridType.NULL_GRID)
            {
                upGrid = upGrid.GetGridInDir(direction);

                if (upGrid == null)
                {
                    isStartCell = true;
                    break;
                }

                if(upGrid.gridData.gridStaticType == GridData.GridStaticType.SPAWNER_GRID)
                {
                    isStartCell = true;
                    break;
                }

                if (upGrid.gridData.gridType != GridData.GridType.NULL_GRID)
                {
                    isStartCell = false;
                    break;
                }
            }

            if (isStartCell)
            {
                // Stores the position i, which GetIndexListFromStartedIndex uses to index
                // gridList.
                startedIndexList.Add(i);
            }
        }

        return startedIndexList;
    }

    /// <summary>
    /// Danh sách các ID ô xuất phát của mỗi group
    /// </summary>
    public static List<int> GetGroupStartIDList(Grid.Direction direction)
    {
        // Lists the ids where each group of cells begins for direction, using the id = row * 8 +
        // col layout. Diagonal directions combine two edges, so the shared corner id appears
        // twice.
        List<int> idList = new List<int>();

        switch (direction)
        {
            // Column 0 of every row: 0, 8 ... 64.
            case Grid.Direction.BOTTOM:
                {
                    for (int i = 0; i < 9; i++)
                    {
                        idList.Add(i * 8);
                    }
                }
                break;
            case Grid.Direction.BOTTOM_LEFT:
                {
                    for (int i = 0; i < 9; i++)
                    {
                        idList.Add(i * 8);
                    }
                    for (int i = 0; i < 8; i++)
                    {
                        idList.Add(i);
                    }
                }
                break;
            // Column 0 plus row 8 (64 ... 71), so 64 appears twice; BOTTOM_LEFT likewise adds row
            // 0 and repeats 0.
            case Grid.Direction.BOTTOM_RIGHT:
                {
                    for (int i = 0; i < 9; i++)
                    {
                        idList.Add(i * 8);
                    }
                    for (int i = 0; i < 8; i++)
                    {
                        idList.Add(64 + i);
                    }
                }
                break;
            // Row 0: ids 0 ... 7.
            case Grid.Direction.LEFT:
                {
                    for (int i = 0; i < 8; i++)
                    {
                        idList.Add(i);
                    }
                }
                break;
            // Every id from 0 to 71 is its own start.
            case Grid.Direction.CENTER:
                {
                    for (int i = 0; i < 72; i++)
                    {
                        idList.Add(i);
                    }
                }
                break;
            // Row 8: ids 64 ... 71.
            case Grid.Direction.RIGHT:
                {
                    for (int i = 0; i < 8; i++)
                    {
                        idList.Add(64 + i);
                    }
                }
                break;
            // Column 7 (7, 15 ... 71) plus row 0, so 7 appears twice.
            case Grid.Direction.TOP_LEFT:
                {
                    for (int i = 0; i < 9; i++)
                    {
                        idList.Add(i * 8 + (8 - 1));
                    }
                    for (int i = 0; i < 8; i++)
                    {
                        idList.Add(i);
                    }
                }
                break;
            // Column 7 of every row: 7, 15 ... 71.
            case Grid.Direction.TOP:
                {
                    for (int i = 0; i < 9; i++)
                    {
                        idList.Add(i * 8 + (8 - 1));
                    }
                }
                break;
            // Column 7 plus row 8, so 71 appears twice.
            case Grid.Direction.TOP_RIGHT:
                {
                    for (int i = 0; i < 9; i++)
                    {
                        idList.Add(i * 8 + (8 - 1));
                    }
                    for (int i = 0; i < 8; i++)
                    {
                        idList.Add(64 + i);
                    }
                }
                break;
            // Directions not listed get column 0, as BOTTOM does.
            default:
                {
                    for (int i = 0; i < 9; i++)
                    {
                        idList.Add(i * 8);
                    }
                }
                break;
        }

        return idList;
    }

    /// <summary>
    /// Lấy ra 2 hướng di chuyển phụ thuộc vào hướng di chuyển chính
    /// </summary>
    public static List<Grid.Direction> GetPossibleMoveDirections(Grid.Direction dir)
    {
        // Returns the two directions perpendicular to dir: LEFT and RIGHT for BOTTOM or TOP, and
        // TOP and BOTTOM for LEFT or RIGHT. Diagonals, CENTER and any other value give an empty
        // list.
        List<Grid.Direction> directionList = new List<Grid.Direction>();

        switch (dir)
        {
            case Grid.Direction.BOTTOM:
                {
                    directionList.Add(Grid.Direction.LEFT);
                    directionList.Add(Grid.Direction.RIGHT);
                }
                break;
            case Grid.Direction.LEFT:
                {
                    directionList.Add(Grid.Direction.TOP);
                    directionList.Add(Grid.Direction.BOTTOM);
                }
                break;
            case Grid.Direction.RIGHT:
                {
                    directionList.Add(Grid.Direction.TOP);
                    directionList.Add(Grid.Direction.BOTTOM);
                }
                break;
            case Grid.Direction.TOP:
                {
                    directionList.Add(Grid.Direction.LEFT);
                    directionList.Add(Grid.Direction.RIGHT);
                }
                break;
        }

        return directionList;
    }

    public static void FakeDropTileInPortal(Tile tile, Vector3 position, float time)
    {
        // Slides the tile to local position zero, the origin of its parent, over time seconds with
        // an ease-out, then deactivates its GameObject.
        LeanTween.moveLocal(tile.gameObject, Vector3.zero, time).setEase(LeanTweenType.easeOutSine).setOnComplete(() => {
            tile.gameObject.SetActive(false);
        });
    }

    // Lấy random một grid
    public static Tile GetRandomTile(List<Grid> containsList)
    {
        Tile t = null;

        if (containsList == null || containsList.Count == 0)
        {
            return null;
        }

        // Draws random positions with replacement and returns the first match_object tile found on
        // a grid that is neither null nor NULL_GRID. t is cleared after each failed check, so
        // after all draws miss the result is null.
        int tempCount = 0;
        
        while (true)
        {
            tempCount++;

            // tempCount is raised before this test, so exactly 200 draws run before giving up.
            if (tempCount > 200)
            {
                break;
            }

            int rIndex = UnityEngine.Random.Range(0, containsList.Count);

            Grid g = containsList[rIndex];
            if (g != null)
            {
                if (g.gridData.gridType != GridData.GridType.NULL_GRID)
                {
                    t = g.GetTile();

                    if (t != null && t.tileData.tileType == TileData.TileType.match_object)
                    {
                        return t;
                    }

                    t = null;
                }
            }
        }

        return t;
    }

    public static Tile GetRandomTileFromList(List<Grid> containsList, TileData.TileColor tileColor = TileData.TileColor.blue, List<Grid> exceptList = null, bool sameColor = true)
    {
        Tile t = null;

        if (containsList == null || containsList.Count == 0)
        {
            return null;
        }

        // Runs the same 200-draw search with more filters. Grids in exceptList are skipped but
        // still use up a draw. The tile must be a hit match_object that is not moving, clearing or
        // transforming. It must also have tileColor unless sameColor is false, so with the
        // defaults only blue tiles qualify. The result is null when no draw succeeds.
        int tempCount = 0;
        
        while (true)
        {
            tempCount++;

            if (tempCount > 200)
            {
                break;
            }

            int rIndex = UnityEngine.Random.Range(0, containsList.Count);

            Grid g = containsList[rIndex];

            // ko lấy nếu ô này trong danh sách loại trừ
            if (exceptList != null && exceptList.Count > 0)
            {
                if (exceptList.Contains(g))
                {
                    continue;
                }
            }

            if (g != null)
            {
                if (g.gridData.gridType != GridData.GridType.NULL_GRID)
                {
                    t = g.GetTile();

                    if (t != null && t.isHit && t.tileData.tileType == TileData.TileType.match_object)
                    {
                        // When sameColor is false, any color passes and tileColor is ignored.
                        if (t.tileData.tileColor == tileColor || sameColor == false)
                        {
                            if (t.isMoving == false && t.isOnClearingProcess == false && t.isTransforming == false)
                            {
                                return t;
                            }
                        }
                    }

                    t = null;
                }
            }
        }

        return t;
    }

    public static Grid GetRandomGridFromList(List<Grid> containsList, List<Grid> exceptList = null)
    {
        Grid g = null;

        if (containsList == null || containsList.Count == 0)
        {
            return null;
        }

        // Searches like the tile pickers but returns a grid. A grid with no tile qualifies at
        // once. Otherwise its tile must be a hit, colored, swappable, not special-activable, and
        // idle: not moving, clearing or transforming. Excluded grids still count toward the 200
        // draws.
        int tempCount = 0;

        while (true)
        {
            tempCount++;

            if (tempCount > 200)
            {
                break;
            }

            int rIndex = UnityEngine.Random.Range(0, containsList.Count);

            g = containsList[rIndex];

            if (exceptList != null && exceptList.Count > 0)
            {
                if (exceptList.Contains(g))
                {
                    continue;
                }
            }

            if (g != null)
            {
                if (g.gridData.gridType != GridData.GridType.NULL_GRID)
                {
                    Tile t = g.GetTile();
                    if (t == null) {
                        return g;
                    }
                    else if (t != null && t.isHit && t.isColored && t.isSwappable && !t.isSpecialActivable && t.isMoving == false && t.isOnClearingProcess == false && t.isTransforming == false)
                    {
                        return g;
                    }

                    g = null;
                }
            }
        }

        return g;
    }
}
