using System.Collections.Generic;

/// <summary>
/// Direction lists shared by the checkers and the special tiles. Row 0 is the bottom row.
/// </summary>
public class GameConstants
{
    // The eight neighbours a bomb rainbow hits.
    public static List<Grid.Direction> DIRECTIONS_TILE_CLEAR_AFFECTING = new List<Grid.Direction>
    {
        Grid.Direction.TOP_LEFT, Grid.Direction.TOP, Grid.Direction.TOP_RIGHT, Grid.Direction.LEFT,
        Grid.Direction.RIGHT, Grid.Direction.BOTTOM_LEFT, Grid.Direction.BOTTOM, Grid.Direction.BOTTOM_RIGHT
    };

    public static List<Grid.Direction> DIRECTIONS_TILE_CLEAR_COLUMN = new List<Grid.Direction> { Grid.Direction.TOP, Grid.Direction.BOTTOM };

    // A bomb reaches two cells straight out and one cell on each diagonal (NUMBER_TILE_CLEAR_BOMB pairs by index).
    public static List<Grid.Direction> DIRECTIONS_TILE_CLEAR_BOMB = new List<Grid.Direction>
    {
        Grid.Direction.TOP, Grid.Direction.BOTTOM, Grid.Direction.LEFT, Grid.Direction.RIGHT,
        Grid.Direction.TOP_LEFT, Grid.Direction.TOP_RIGHT, Grid.Direction.BOTTOM_LEFT, Grid.Direction.BOTTOM_RIGHT
    };

    public static List<int> NUMBER_TILE_CLEAR_BOMB = new List<int> { 2, 2, 2, 2, 1, 1, 1, 1 };

    // The other three cells of the 2x2 block whose bottom left cell is checked.
    public static List<Grid.Direction> DIRECTIONS_CHECK_MATCHABLE_2X2 = new List<Grid.Direction> { Grid.Direction.RIGHT, Grid.Direction.TOP, Grid.Direction.TOP_RIGHT };

    // One direction per axis; the checkers add the opposed one.
    public static List<Grid.Direction> DIRECTIONS_CHECK_MATCHABLE3 = new List<Grid.Direction> { Grid.Direction.RIGHT, Grid.Direction.TOP };

    public static List<Grid.Direction> DIRECTIONS_SWAPPABLE = new List<Grid.Direction> { Grid.Direction.TOP, Grid.Direction.BOTTOM, Grid.Direction.LEFT, Grid.Direction.RIGHT };

    // The four 2x2 blocks a cell belongs to, as the directions of its three other cells.
    public static List<Grid.Direction>[] CORNER_ARRAY = new List<Grid.Direction>[]
    {
        new List<Grid.Direction> { Grid.Direction.LEFT, Grid.Direction.TOP_LEFT, Grid.Direction.TOP },
        new List<Grid.Direction> { Grid.Direction.TOP, Grid.Direction.TOP_RIGHT, Grid.Direction.RIGHT },
        new List<Grid.Direction> { Grid.Direction.RIGHT, Grid.Direction.BOTTOM_RIGHT, Grid.Direction.BOTTOM },
        new List<Grid.Direction> { Grid.Direction.BOTTOM, Grid.Direction.BOTTOM_LEFT, Grid.Direction.LEFT }
    };
}
