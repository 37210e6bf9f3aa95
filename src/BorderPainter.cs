/*
 * Draws the outline of the board. BorderPainter visits each grid and decides from its type and its
 * neighbours which edge lines, outer corners and inner corners it needs. It instantiates one
 * Border per piece from a prefab and hands it to the grid with SetBorder. Border.SetProperties
 * then sets the piece's sorting order, local offset and scale from the constants in BorderData.
 * Every piece is its own object, so one cell can carry several borders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BorderData
{
    #region Border Path

    // Border Type
    public enum BorderType
    {
        // Borders
        BORDER_CORNER_TOP_LEFT,
        BORDER_CORNER_TOP_RIGHT,
        BORDER_CORNER_BOTTOM_RIGHT,
        BORDER_CORNER_BOTTOM_LEFT,
        INNER_CORNER_TOP_LEFT,
        INNER_CORNER_TOP_RIGHT,
        INNER_CORNER_BOTTOM_RIGHT,
        INNER_CORNER_BOTTOM_LEFT,
        BORDER_TOP,
        BORDER_RIGHT,
        BORDER_BOTTOM,
        BORDER_LEFT
    }

    // Position

    public static readonly Vector3 BORDER_CORNER_TOP_LEFT_POSITION = new Vector3(-0.28f, 0.28f, 0f);
    public static readonly Vector3 BORDER_CORNER_TOP_RIGHT_POSITION = new Vector3(0.28f, 0.28f, 0f);
    public static readonly Vector3 BORDER_CORNER_BOTTOM_RIGHT_POSITION = new Vector3(0.28f, -0.28f, 0f);
    public static readonly Vector3 BORDER_CORNER_BOTTOM_LEFT_POSITION = new Vector3(-0.28f, -0.28f, 0f);

    public static readonly Vector3 INNER_CORNER_TOP_LEFT_POSITION = new Vector3(-0.26f, 0.26f, 0f);
    public static readonly Vector3 INNER_CORNER_TOP_RIGHT_POSITION = new Vector3(0.26f, 0.26f, 0f);
    public static readonly Vector3 INNER_CORNER_BOTTOM_RIGHT_POSITION = new Vector3(0.26f, -0.26f, 0f);
    public static readonly Vector3 INNER_CORNER_BOTTOM_LEFT_POSITION = new Vector3(-0.26f, -0.26f, 0f);

    public static readonly Vector3 BORDER_TOP_POSITION = new Vector3(0f, 0.53f, 0f);
    public static readonly Vector3 BORDER_RIGHT_POSITION = new Vector3(0.53f, 0f, 0f);
    public static readonly Vector3 BORDER_BOTTOM_POSITION = new Vector3(0f, -0.53f, 0f);
    public static readonly Vector3 BORDER_LEFT_POSITION = new Vector3(-0.53f, 0f, 0f);

    // Scale

    public static readonly Vector3 BORDER_LINE_X_SCALE = new Vector3(1.73f, 1f, 1f);    // For border top, bottom
    public static readonly Vector3 BORDER_LINE_Y_SCALE = new Vector3(1f, 1.73f, 1f);    // For border left, right

    public static readonly Vector3 BORDER_CORNER_SCALE = new Vector3(1f, 1f, 1f);       // For corner border

    public static readonly Vector3 INNER_CORNER_SCALE = new Vector3(1f, 1f, 1f);        // For corner inner
    #endregion

    /// <summary>
    /// Corners sort at 20, one above edge lines at 19, so corners draw in front of lines wherever
    /// the two overlap.
    /// </summary>
    public const int BORDER_LINE_LAYER = 19;
    public const int CORNER_LAYER = 20;
}

// Clas for border and innercorner
public class Border : MonoBehaviour
{
    //Type of border 
    public BorderData.BorderType borderType;

    /// <summary>
    /// The enabled flag, sprite and sorting order of this renderer are set by SetRender.
    /// </summary>
    public SpriteRenderer render;

    /// <summary>
    /// Copies of the last offset and scale applied, kept alongside the transform.
    /// </summary>
    public Vector3 localPosition;
    public Vector3 localScale;

    #region Setters and Activators

    /// <summary>
    /// Stores the type first, then chooses by it. All eight corner kinds use CORNER_LAYER and unit
    /// scale. Top and bottom lines use the X-stretched scale, and left and right lines the
    /// Y-stretched one. For example, BORDER_RIGHT sits at (0.53, 0, 0) with scale (1, 1.73, 1). The
    /// sprite is supplied by the caller.
    /// </summary>
    public void SetProperties(BorderData.BorderType type, Sprite sprite)
    {
        SetBorderType(type);

        switch (borderType)
        {
            case BorderData.BorderType.BORDER_CORNER_TOP_LEFT:
                SetRender(sprite, true, BorderData.CORNER_LAYER);
                SetLocalPosition(BorderData.BORDER_CORNER_TOP_LEFT_POSITION);
                SetLocalScale(BorderData.BORDER_CORNER_SCALE);
                break;

            case BorderData.BorderType.BORDER_CORNER_TOP_RIGHT:
                SetRender(sprite, true, BorderData.CORNER_LAYER);
                SetLocalPosition(BorderData.BORDER_CORNER_TOP_RIGHT_POSITION);
                SetLocalScale(BorderData.BORDER_CORNER_SCALE);
                break;

            case BorderData.BorderType.BORDER_CORNER_BOTTOM_RIGHT:
                SetRender(sprite, true, BorderData.CORNER_LAYER);
                SetLocalPosition(BorderData.BORDER_CORNER_BOTTOM_RIGHT_POSITION);
                SetLocalScale(BorderData.BORDER_CORNER_SCALE);
                break;

            case BorderData.BorderType.BORDER_CORNER_BOTTOM_LEFT:
                SetRender(sprite, true, BorderData.CORNER_LAYER);
                SetLocalPosition(BorderData.BORDER_CORNER_BOTTOM_LEFT_POSITION);
                SetLocalScale(BorderData.BORDER_CORNER_SCALE);
                break;

            case BorderData.BorderType.INNER_CORNER_TOP_LEFT:
                SetRender(sprite, true, BorderData.CORNER_LAYER);
                SetLocalPosition(BorderData.INNER_CORNER_TOP_LEFT_POSITION);
                SetLocalScale(BorderData.INNER_CORNER_SCALE);
                break;

            case BorderData.BorderType.INNER_CORNER_TOP_RIGHT:
                SetRender(sprite, true, BorderData.CORNER_LAYER);
                SetLocalPosition(BorderData.INNER_CORNER_TOP_RIGHT_POSITION);
                SetLocalScale(BorderData.INNER_CORNER_SCALE);
                break;

            case BorderData.BorderType.INNER_CORNER_BOTTOM_RIGHT:
                SetRender(sprite, true, BorderData.CORNER_LAYER);
                SetLocalPosition(BorderData.INNER_CORNER_BOTTOM_RIGHT_POSITION);
                SetLocalScale(BorderData.INNER_CORNER_SCALE);
                break;

            case BorderData.BorderType.INNER_CORNER_BOTTOM_LEFT:
                SetRender(sprite, true, BorderData.CORNER_LAYER);
                SetLocalPosition(BorderData.INNER_CORNER_BOTTOM_LEFT_POSITION);
                SetLocalScale(BorderData.INNER_CORNER_SCALE);
                break;

            case BorderData.BorderType.BORDER_TOP:
                SetRender(sprite, true, BorderData.BORDER_LINE_LAYER);
                SetLocalPosition(BorderData.BORDER_TOP_POSITION);
                SetLocalScale(BorderData.BORDER_LINE_X_SCALE);
                break;

            case BorderData.BorderType.BORDER_RIGHT:
                SetRender(sprite, true, BorderData.BORDER_LINE_LAYER);
                SetLocalPosition(BorderData.BORDER_RIGHT_POSITION);
                SetLocalScale(BorderData.BORDER_LINE_Y_SCALE);
                break;

            case BorderData.BorderType.BORDER_BOTTOM:
                SetRender(sprite, true, BorderData.BORDER_LINE_LAYER);
                SetLocalPosition(BorderData.BORDER_BOTTOM_POSITION);
                SetLocalScale(BorderData.BORDER_LINE_X_SCALE);
                break;

            case BorderData.BorderType.BORDER_LEFT:
                SetRender(sprite, true, BorderData.BORDER_LINE_LAYER);
                SetLocalPosition(BorderData.BORDER_LEFT_POSITION);
                SetLocalScale(BorderData.BORDER_LINE_Y_SCALE);
                break;
        }
    }

    public void SetBorderType(BorderData.BorderType type)
    {
        borderType = type;
    }

    /// <summary>
    /// With the defaults, the sprite is cleared and the renderer enabled on the line layer. The
    /// enabled flag goes through the Renderer fetched from the same object as render.
    /// </summary>
    public void SetRender(Sprite sprite = null, bool enable = true, int layer = BorderData.BORDER_LINE_LAYER)
    {
        render.GetComponent<Renderer>().enabled = enable;

        render.sprite = sprite;
        render.sortingOrder = layer;
    }

    /// <summary>
    /// Sets the transform's local position, so the offset is relative to whatever parent the border
    /// has.
    /// </summary>
    public void SetLocalPosition(Vector3 position)
    {
        localPosition = position;

        transform.localPosition = position;
    }

    public void SetLocalScale(Vector3 scale)
    {
        localScale = scale;

        transform.localScale = scale;
    }
    #endregion
}

/// <summary>
/// borderPrefab and borderSprite must be set before CreateBorders runs.
/// </summary>
public class BorderPainter : MonoBehaviour
{
    /// <summary>
    /// Must carry a Border component, which CreateNewBorder reads from each instance.
    /// </summary>
    public GameObject borderPrefab;

    /// <summary>
    /// Needs at least 12 sprites indexed like BorderData.BorderType. Indexes 0-3 are the outer
    /// corners (top-left, top-right, bottom-right, bottom-left), 4-7 the inner corners in the same
    /// order, and 8-11 the top, right, bottom and left lines.
    /// </summary>
    public Sprite[] borderSprite;

    #region Create Borders

    /// <summary>
    /// Each call instantiates new border objects, so running it twice on the same list creates a
    /// second set.
    /// </summary>
    public void CreateBorders(List<Grid> gridList)
    {
        for (int i = 0; i < gridList.Count; i++)
        {
            CreateBorder(gridList[i]);
        }
    }

    /// <summary>
    /// Null grids are skipped. Only NULL_GRID and NORMAL cells get borders; any other type gets
    /// none.
    /// </summary>
    private void CreateBorder(Grid grid)
    {
        if (grid != null)
        {
            // An empty cell gets an inner corner for each pair of adjacent sides that both report
            // a neighbouring grid, up to four. For example, an empty cell with grids to its left
            // and top gets only the top-left inner corner.
            if (grid.gridData.gridType == GridData.GridType.NULL_GRID)
            {
                // Top left inner corner
                if (grid.HasGridInDir(Grid.Direction.LEFT) && grid.HasGridInDir(Grid.Direction.TOP))
                {
                    // SetBorder runs before SetProperties, so the offset and scale are written
                    // after the border has been handed to the grid.
                    Border border = CreateNewBorder();
                    grid.SetBorder(border);
                    border.SetProperties(BorderData.BorderType.INNER_CORNER_TOP_LEFT, borderSprite[4]);
                }

                // Top right inner corner
                if (grid.HasGridInDir(Grid.Direction.RIGHT) && grid.HasGridInDir(Grid.Direction.TOP))
                {
                    Border border = CreateNewBorder();
                    grid.SetBorder(border);
                    border.SetProperties(BorderData.BorderType.INNER_CORNER_TOP_RIGHT, borderSprite[5]);
                }

                // Bottom right inner corner
                if (grid.HasGridInDir(Grid.Direction.RIGHT) && grid.HasGridInDir(Grid.Direction.BOTTOM))
                {
                    Border border = CreateNewBorder();
                    grid.SetBorder(border);
                    border.SetProperties(BorderData.BorderType.INNER_CORNER_BOTTOM_RIGHT, borderSprite[6]);
                }

                // Bottom left inner corner
                if (grid.HasGridInDir(Grid.Direction.LEFT) && grid.HasGridInDir(Grid.Direction.BOTTOM))
                {
                    Border border = CreateNewBorder();
                    grid.SetBorder(border);
                    border.SetProperties(BorderData.BorderType.INNER_CORNER_BOTTOM_LEFT, borderSprite[7]);
                }
            }

            // A normal cell gets an outer corner only where the side, diagonal and vertical
            // neighbours are all missing, plus one straight line for each missing side. A lone
            // cell with no neighbours gets all eight pieces. A cell missing only its TOP neighbour
            // gets just the top line.
            if (grid.gridData.gridType == GridData.GridType.NORMAL)
            {
                // Top left corner border
                if (!grid.HasGridInDir(Grid.Direction.LEFT) && !grid.HasGridInDir(Grid.Direction.TOP_LEFT) && !grid.HasGridInDir(Grid.Direction.TOP))
                {
                    Border border = CreateNewBorder();
                    grid.SetBorder(border);
                    border.SetProperties(BorderData.BorderType.BORDER_CORNER_TOP_LEFT, borderSprite[0]);
                }

                // Top right corner border
                if (!grid.HasGridInDir(Grid.Direction.RIGHT) && !grid.HasGridInDir(Grid.Direction.TOP_RIGHT) && !grid.HasGridInDir(Grid.Direction.TOP))
                {
                    Border border = CreateNewBorder();
                    grid.SetBorder(border);
                    border.SetProperties(BorderData.BorderType.BORDER_CORNER_TOP_RIGHT, borderSprite[1]);
                }

                // Bottom right corner border
                if (!grid.HasGridInDir(Grid.Direction.RIGHT) && !grid.HasGridInDir(Grid.Direction.BOTTOM_RIGHT) && !grid.HasGridInDir(Grid.Direction.BOTTOM))
                {
                    Border border = CreateNewBorder();
                    grid.SetBorder(border);
                    border.SetProperties(BorderData.BorderType.BORDER_CORNER_BOTTOM_RIGHT, borderSprite[2]);
                }

                // Bottom left corner border
                if (!grid.HasGridInDir(Grid.Direction.LEFT) && !grid.HasGridInDir(Grid.Direction.BOTTOM_LEFT) && !grid.HasGridInDir(Grid.Direction.BOTTOM))
                {
                    Border border = CreateNewBorder();
                    grid.SetBorder(border);
                    border.SetProperties(BorderData.BorderType.BORDER_CORNER_BOTTOM_LEFT, borderSprite[3]);
                }

                // Top border
                if (!grid.HasGridInDir(Grid.Direction.TOP))
                {
                    Border border = CreateNewBorder();
                    grid.SetBorder(border);
                    border.SetProperties(BorderData.BorderType.BORDER_TOP, borderSprite[8]);
                }

                // Right border
                if (!grid.HasGridInDir(Grid.Direction.RIGHT))
                {
                    Border border = CreateNewBorder();
                    grid.SetBorder(border);
                    border.SetProperties(BorderData.BorderType.BORDER_RIGHT, borderSprite[9]);
                }

                // Bottom border
                if (!grid.HasGridInDir(Grid.Direction.BOTTOM))
                {
                    Border border = CreateNewBorder();
                    grid.SetBorder(border);
                    border.SetProperties(BorderData.BorderType.BORDER_BOTTOM, borderSprite[10]);
                }

                // Left border
                if (!grid.HasGridInDir(Grid.Direction.LEFT))
                {
                    Border border = CreateNewBorder();
                    grid.SetBorder(border);
                    border.SetProperties(BorderData.BorderType.BORDER_LEFT, borderSprite[11]);
                }
            }
        }
    }

    /// <summary>
    /// Instantiates at the world origin with no rotation; placement is left to SetBorder and
    /// SetProperties. If anything in the try throws, the message is logged through VGDebug and null
    /// is returned.
    /// </summary>
    private Border CreateNewBorder()
    {
        try
        {
            GameObject newBorderObject = Instantiate(borderPrefab, Vector3.zero, Quaternion.identity);
            return newBorderObject.GetComponent<Border>();
        }
        catch (Exception e)
        {
            VGDebug.LogError(e.Message);
        }
        return null;
    }

    #endregion

}
