/*
 * Models one board cell: its row and column, its static and dynamic data, and the tile it holds,
 * and it finds neighbours by keypad-numbered directions through MapController.GetGrid. SetTile
 * puts a tile under the cell, and the Move methods tween that tile to the cell's centre with
 * LeanTween, marking it moving until it arrives and then playing an optional landing effect. Each
 * Move method returns only the length of that landing effect, so callers add their own tween
 * times. The static helpers give opposite directions, diagonal pairs and drop-time factors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cell of the board. Tiles sit under dynamicComponents; their local position is in cells.
/// </summary>
public class Grid : MonoBehaviour
{
    // Numbered like a keypad, so DIR_NUM - d is the opposed direction.
    public enum Direction
    {
        /// <summary>
        /// NONE is 0 and CENTER is 5, so the values 1 to 9 lay out a 3x3 block starting at
        /// BOTTOM_LEFT; GetGridInDir and GetDirOfGrid depend on this order.
        /// </summary>
        NONE,
        BOTTOM_LEFT,
        BOTTOM,
        BOTTOM_RIGHT,
        LEFT,
        CENTER,
        RIGHT,
        TOP_LEFT,
        TOP,
        TOP_RIGHT
    }

    /// <summary>
    /// For example 10 - TOP (8) gives BOTTOM (2); NONE is handled on its own because 10 - 0 is not
    /// a direction.
    /// </summary>
    public const int DIR_NUM = 10;

    public GridData gridData = new GridData();

    public GridPosition gridPosition;

    public Portal portal;

    public bool isBottom;

    /// <summary>
    /// Parent of the held tile, so a local position of (0,0,0) is the cell's centre, which the Move
    /// methods tween toward.
    /// </summary>
    public Transform dynamicComponents;

    public MapController mapController;

    /// <summary>
    /// Changed only through SetTile; SetTile(null) empties the cell and does nothing to the tile
    /// that was in it.
    /// </summary>
    private Tile tile;

    public Tile GetTile()
    {
        return tile;
    }

    /// <summary>
    /// Without animate the tile keeps its place on screen; the caller moves it afterwards.
    /// </summary>
    public void SetTile(Tile newTile, bool animate = true)
    {
        tile = newTile;
        if (tile != null)
        {
            tile.grid = this;
            tile.transform.SetParent(dynamicComponents);
            if (animate)
            {
                MoveTileToCenter(0.2f, Tile.MoveFinishType.NO_ACTION);
            }
        }
    }

    public Grid GetGridInDir(Direction direction)
    {
        if (direction == Direction.NONE)
        {
            return null;
        }
        // Shifts the value to 0..8 and reads it as a 3x3 index, where dir / 3 - 1 is the row step
        // and dir % 3 - 1 is the column step. TOP (8) gives 7, so row +1 and column 0; BOTTOM_LEFT
        // (1) gives 0, so row -1 and column -1; CENTER gives the grid itself. Steps off the board
        // come back null from GetGrid.
        int dir = (int)direction - 1;
        return mapController.GetGrid(gridPosition.Row + dir / 3 - 1, gridPosition.Column + dir % 3 - 1);
    }

    public bool HasGridInDir(Direction direction)
    {
        Grid grid = GetGridInDir(direction);
        return grid != null && grid.gridData.gridType != GridData.GridType.NULL_GRID;
    }

    public Direction GetDirOfGrid(Grid grid)
    {
        int dRow = grid.gridPosition.Row - gridPosition.Row;
        int dColumn = grid.gridPosition.Column - gridPosition.Column;
        // Only the eight neighbours and the grid itself have a direction; a grid two or more steps
        // away gives NONE.
        if (Math.Abs(dRow) > 1 || Math.Abs(dColumn) > 1)
        {
            return Direction.NONE;
        }
        // Inverse of GetGridInDir: a neighbour one row up in the same column gives (1+1)*3 + 0 + 2
        // = 8, TOP, and the grid itself gives 5, CENTER.
        return (Direction)((dRow + 1) * 3 + dColumn + 2);
    }

    public void SetBorder(Border border)
    {
        if (border != null)
        {
            border.transform.SetParent(transform);
        }
    }

    public float MoveTileToCenter(float time, Tile.MoveFinishType finishType)
    {
        Tile movingTile = StartMove();
        // An empty cell starts no tween and reports no extra time.
        if (movingTile == null)
        {
            return 0f;
        }
        LeanTween.moveLocal(movingTile.gameObject, Vector3.zero, time).setOnComplete(() => FinishMove(movingTile, finishType));
        return GetFinishTime(finishType);
    }

    public float MoveTileThroughPortal(Vector3 portalInPosition, Vector3 portalOutPosition, float timeToInPortal, float timeToMoveCenterGrid, Tile.MoveFinishType finishType, bool _isSpawnFromSpawner = false)
    {
        Tile movingTile = StartMove();
        if (movingTile == null)
        {
            return 0f;
        }
        // Down into the inlet, then out above the outlet and on to this grid.
        LeanTween.moveLocal(movingTile.gameObject, portalInPosition, timeToInPortal).setOnComplete(() =>
        {
            // The jump to the outlet is instant; only the two legs are tweened, taking
            // timeToInPortal plus timeToMoveCenterGrid.
            movingTile.transform.localPosition = portalOutPosition;
            LeanTween.moveLocal(movingTile.gameObject, Vector3.zero, timeToMoveCenterGrid).setOnComplete(() => FinishMove(movingTile, finishType));
        });
        return GetFinishTime(finishType);
    }

    public float MoveTileFromSpawner(Vector3 spawnerPosition, float delay, float timeToCenter, Tile.MoveFinishType finishType, bool _isSpawnFromSpawner = false)
    {
        Tile movingTile = StartMove();
        if (movingTile == null)
        {
            return 0f;
        }
        // The tile is placed at the spawner position at once, so it waits there for the delay
        // before it moves.
        movingTile.transform.localPosition = spawnerPosition;
        LeanTween.delayedCall(delay, () =>
        {
            LeanTween.moveLocal(movingTile.gameObject, Vector3.zero, timeToCenter).setOnComplete(() => FinishMove(movingTile, finishType));
        });
        return GetFinishTime(finishType);
    }

    // The tile, if any, is marked moving and its running tweens stop.
    private Tile StartMove()
    {
        if (tile != null)
        {
            tile.isMoving = true;
            // LeanTween.cancel stops every tween on the object, so an earlier move or the hint's
            // pulse cannot fight the new tween.
            LeanTween.cancel(tile.gameObject);
        }
        return tile;
    }

    private static void FinishMove(Tile movingTile, Tile.MoveFinishType finishType)
    {
        movingTile.isMoving = false;
        // isMoving drops as soon as the tile arrives, before a BOUNCE or GROW effect ends;
        // GetFinishTime reports that 0.1 s.
        if (finishType == Tile.MoveFinishType.BOUNCE)
        {
            // A short squash on landing.
            LeanTween.scale(movingTile.mainRender.gameObject, new Vector3(1f, 0.9f, 1f), 0.05f).setOnComplete(() =>
            {
                LeanTween.scale(movingTile.mainRender.gameObject, Vector3.one, 0.05f);
            });
        }
        else if (finishType == Tile.MoveFinishType.GROW)
        {
            movingTile.transform.localScale = Vector3.zero;
            LeanTween.scale(movingTile.gameObject, Vector3.one, 0.1f);
        }
    }

    private static float GetFinishTime(Tile.MoveFinishType finishType)
    {
        return (finishType == Tile.MoveFinishType.BOUNCE || finishType == Tile.MoveFinishType.GROW) ? 0.1f : 0f;
    }

    public static Direction GetOpposedDir(Direction direction)
    {
        return (direction == Direction.NONE) ? Direction.NONE : (Direction)(DIR_NUM - (int)direction);
    }

    // A diagonal step is about 1.4 cells long.
    public static float GetDropTimeModifierWithDirection(Direction direction)
    {
        return (direction == Direction.BOTTOM_LEFT || direction == Direction.BOTTOM_RIGHT || direction == Direction.TOP_LEFT || direction == Direction.TOP_RIGHT) ? 1.4f : 1f;
    }

    // The two diagonals on either side of a straight fall direction.
    public static List<Direction> GetDroppableDiagonalDirections(Direction direction)
    {
        switch (direction)
        {
        case Direction.BOTTOM:
            return new List<Direction> { Direction.BOTTOM_LEFT, Direction.BOTTOM_RIGHT };
        case Direction.TOP:
            return new List<Direction> { Direction.TOP_LEFT, Direction.TOP_RIGHT };
        case Direction.LEFT:
            return new List<Direction> { Direction.BOTTOM_LEFT, Direction.TOP_LEFT };
        case Direction.RIGHT:
            return new List<Direction> { Direction.BOTTOM_RIGHT, Direction.TOP_RIGHT };
        }
        // Diagonals and NONE have no pair, so callers get an empty list.
        return new List<Direction>();
    }
}
