public class GridData
{
    public enum GridType
    {
        NORMAL,
        NULL_GRID
    }

    public enum GridStaticType
    {
        NONE,
        SPAWNER_GRID,
        PORTAL_GRID
    }

    // A layer under the tile that reacts when the tile on it is cleared.
    public enum GridDynamicType
    {
        NONE,
        HONEY_GRID,
        ICE_GRID,
        CRACKER_GRID
    }

    public GridType gridType;

    public GridStaticType gridStaticType;

    public GridDynamicType gridDynamicType;
}

public struct GridPosition
{
    public int Row;

    public int Column;
}
