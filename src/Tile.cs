/*
 * Holds one board tile's data and the flags derived from it, and hands its display and clearing to
 * per-type helpers. SetTileData, from a parsed P_Object or a TileData, stores the type, colour and
 * modifier and recomputes the flags that UpdateTileDisplay and OnClear read to pick a helper.
 * OnClear marks the tile as clearing and runs the type's clear hook. After the hook's duration,
 * OnClear takes the tile off its grid and returns it to the pool. The static CheckSame helpers
 * compare two or three tiles by a flag plus colour.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tile on the board. Its lifecycle is handed to the type classes (MatchObject, BombBreaker,
/// BombRainbow, ColumnBreaker, Muffin) by tileData.tileType.
/// </summary>
public class Tile : MonoBehaviour
{
    public enum MoveFinishType
    {
        NO_ACTION,
        GROW,
        BOUNCE,
        NO_ACTION_DIAGONAL
    }

    public TileData tileData = new TileData();

    public Grid grid;

    public SpriteRenderer mainRender;

    public SpriteRenderer enhanceRender;

    public bool isMoving;

    public bool isOnClearingProcess;

    // Takes part in lines and 2x2 blocks by its colour.
    public bool isHit;

    public bool isSwappable;

    public bool isColored;

    public bool isSpecialActivable;

    public bool isDroppable;

    public bool isTransforming;

    public bool isRocket;

    public bool isMatch;

    public List<Tile> watermelon_I = new List<Tile>();

    public Tile watermelon_Org;

    public sugarColor sugar_scr;

    public void SetTileData(P_Object data)
    {
        TileData newData = new TileData(Parse<TileData.TileType>(data.type_Object), Parse<TileData.TileColor>(data.color_Object));
        newData.tileModifierType = Parse<TileData.TileModifierType>(data.modifierType_Object);
        newData.data = data.data_Object;
        SetTileData(newData);
    }

    private static T Parse<T>(string name) where T : struct
    {
        T value;
        // This overload of Enum.TryParse is case-sensitive, and an unknown or null name leaves the
        // default first member, such as match_object, blue or NULL.
        Enum.TryParse(name, out value);
        return value;
    }

    public void SetTileData(TileData data)
    {
        tileData = data;
        TileData.TileType type = data.tileType;
        // Relies on enum order: row_breaker (11) and every member after it count as special, e.g.
        // rainbow (14).
        isSpecialActivable = type >= TileData.TileType.row_breaker;
        // Rainbow, magnet, x_rainbow and bomb_rainbow are special but not coloured, so lines and
        // CheckSameColor ignore them.
        isColored = type == TileData.TileType.match_object || type == TileData.TileType.row_breaker || type == TileData.TileType.column_breaker
            || type == TileData.TileType.bomb_breaker || type == TileData.TileType.x_breaker;
        isHit = isColored;
        // Collectables fall and swap like gems; sugar, ice, bees, fountains, muffins, cups and caged tiles stay put.
        isDroppable = (isColored || isSpecialActivable || type == TileData.TileType.cow || type == TileData.TileType.coconut_1
            || type == TileData.TileType.coconut_2 || type == TileData.TileType.yogurt) && data.tileModifierType != TileData.TileModifierType.ice_cage;
        // Swapping is tied to dropping, so an ice_cage modifier turns off both.
        isSwappable = isDroppable;
    }

    public void SetMainRender(Sprite sprite)
    {
        mainRender.sprite = sprite;
    }

    public void SetEnhanceRender(Sprite sprite, bool enable)
    {
        enhanceRender.sprite = sprite;
        enhanceRender.enabled = enable;
    }

    public void SetEnableSpriteRender(SpriteRenderer render, bool enable)
    {
        render.enabled = enable;
    }

    /// <summary>
    /// With a colour, a colour sugar is shown hit by that colour.
    /// </summary>
    public void UpdateTileDisplay(string color = null)
    {
        if (color != null)
        {
            GamePlayController.gamePlayController.mapController.tileSpawner.SetTileMainRender(this, color);
            return;
        }
        switch (tileData.tileType)
        {
        case TileData.TileType.column_breaker:
            ColumnBreaker.UpdateGraphic(this);
            break;
        case TileData.TileType.bomb_breaker:
            BombBreaker.UpdateGraphic(this);
            break;
        case TileData.TileType.bomb_rainbow:
            BombRainbow.UpdateGraphic(this);
            break;
        default:
            // Row_breaker, x_breaker, rainbow, magnet, x_rainbow and match_object go to
            // MatchObject, and sugar, ice_cube, bee, fountain, muffin, cow, coconuts and yogurts
            // go to Muffin.
            if (isColored || isSpecialActivable)
            {
                MatchObject.UpdateGraphic(this);
            }
            else
            {
                Muffin.UpdateGraphic(this);
            }
            break;
        }
    }

    /// <summary>
    /// Runs the type's clear hook; when it has played, the tile leaves its grid for the pool.
    /// </summary>
    public float OnClear()
    {
        isOnClearingProcess = true;
        // Only the Muffin branch keeps this default, since its handler returns no duration.
        float time = 0.2f;
        switch (tileData.tileType)
        {
        case TileData.TileType.column_breaker:
            time = ColumnBreaker.OnClear(this);
            break;
        case TileData.TileType.bomb_breaker:
            time = BombBreaker.OnClear(this);
            break;
        case TileData.TileType.bomb_rainbow:
            time = BombRainbow.OnClear(this);
            break;
        default:
            if (isColored || isSpecialActivable)
            {
                time = MatchObject.OnClear(this);
            }
            else
            {
                Muffin.HandleEffectYollowData(this);
            }
            break;
        }
        // The grid is captured now and emptied later only if it still holds this tile, so a tile
        // that has taken the place by then is left alone.
        Grid clearedGrid = grid;
        LeanTween.delayedCall(time, () =>
        {
            if (clearedGrid != null && clearedGrid.GetTile() == this)
            {
                clearedGrid.SetTile(null, animate: false);
            }
            PoolingManager.poolingManager.AddTileToPool(this);
        });
        return time;
    }

    /// <summary>
    /// A cleared special tile counts as an order of its type name.
    /// </summary>
    public void ExtraCount()
    {
        EffectController effect = GamePlayController.gamePlayController.effectControll;
        // Other game modes count nothing.
        if (GameManager.gameMode == GameManager.GameMode.CLASSIC)
        {
            effect.loadModeGame.CheckHaveOrder(tileData.tileType.ToString(), this);
        }
        else if (GameManager.gameMode == GameManager.GameMode.BOSS_BATTLE)
        {
            effect.StartCoroutine(effect.bossScript.HandleEffectGoal(tileData.tileType.ToString(), this));
        }
    }

    /// <summary>
    /// isTransforming stays set until the caller's spin ends.
    /// </summary>
    public void TransformInto(TileData data)
    {
        isTransforming = true;
        SetTileData(data);
        UpdateTileDisplay();
    }

    public static bool CheckSameHit(Tile t1, Tile t2)
    {
        // Null-safe, and a coloured breaker matches a plain gem of the same colour because both
        // have isHit set.
        return t1 != null && t2 != null && t1.isHit && t2.isHit && t1.tileData.tileColor == t2.tileData.tileColor;
    }

    public static bool CheckSameHit(Tile t1, Tile t2, Tile t3)
    {
        // Comparing t2 and t3 each with t1 is enough, since colour equality is transitive.
        return CheckSameHit(t1, t2) && CheckSameHit(t1, t3);
    }

    public static bool CheckSameColor(Tile t1, Tile t2)
    {
        // Same as CheckSameHit but on isColored; the two differ only if isHit is changed after
        // SetTileData.
        return t1 != null && t2 != null && t1.isColored && t2.isColored && t1.tileData.tileColor == t2.tileData.tileColor;
    }
}
