public class TileData
{
    public enum TileType
    {
        match_object,
        sugar,
        ice_cube,
        bee,
        fountain,
        muffin,
        cow,
        coconut_1,
        coconut_2,
        yogurt_cup,
        yogurt,
        // Special tiles from here on.
        row_breaker,
        column_breaker,
        bomb_breaker,
        rainbow,
        x_breaker,
        magnet,
        x_rainbow,
        bomb_rainbow
    }

    // The order of the sprite and effect arrays.
    public enum TileColor
    {
        blue,
        green,
        orange,
        purple,
        red,
        yellow
    }

    public enum TileModifierType
    {
        NULL,
        none = NULL,
        color,
        watermelon_O,
        watermelon_I,
        ice_cage
    }

    public TileType tileType;

    public TileColor tileColor;

    public TileModifierType tileModifierType;

    // Layers left (sugar, muffin, watermelon) or level (fountain).
    public int data;

    public TileData()
    {
    }

    public TileData(TileType type, TileColor color)
    {
        tileType = type;
        tileColor = color;
    }
}
