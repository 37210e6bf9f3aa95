using System.Collections.Generic;

/// <summary>
/// Values of the loaded level: board size, mode name (Objective.ObjectiveType) and its colours.
/// </summary>
public class Contance
{
    public static int width;

    public static int height;

    public static string MODE;

    public static List<ColorItem> LIST_COLOR = new List<ColorItem>();

    public class ColorItem
    {
        public string color;
    }
}
