/*
 * Holds reusable effect objects and tiles in lists that act as stacks. The take methods pop the
 * last element, place it and activate it. The add methods cancel its LeanTween tweens, deactivate
 * it and push it back. The static poolingManager, set in Awake, is the shared access point. Tiles
 * differ in that an empty pool makes a new one through the map's tile spawner, and both taking and
 * returning reset tile state so a reused tile starts like a fresh one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of effect objects and of tiles. Pooled objects are inactive until taken again.
/// </summary>
public class PoolingManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null until this component has woken; a later instance's Awake
    /// replaces it.
    /// </summary>
    public static PoolingManager poolingManager;

    /// <summary>
    /// Each effect list is a separate pool that callers pass to the get and add methods; the lists
    /// are public, so they can also be filled outside these methods.
    /// </summary>
    public List<GameObject> List_Effect_Shock_White = new List<GameObject>();

    public List<GameObject> List_Effect_Shock_Blue = new List<GameObject>();

    public List<GameObject> List_Effect_Shock_Green = new List<GameObject>();

    public List<GameObject> List_Effect_Shock_Orange = new List<GameObject>();

    public List<GameObject> List_Effect_Shock_Purple = new List<GameObject>();

    public List<GameObject> List_Effect_Shock_Red = new List<GameObject>();

    public List<GameObject> List_Effect_Shock_Yellow = new List<GameObject>();

    public List<GameObject> List_Effect_Sugar = new List<GameObject>();

    public List<GameObject> List_Effect_Ice = new List<GameObject>();

    public List<GameObject> List_Effect_bonus_star = new List<GameObject>();

    public List<GameObject> List_bonus_star = new List<GameObject>();

    public List<Tile> List_Tile = new List<Tile>();

    private void Awake()
    {
        poolingManager = this;
    }

    /// <summary>
    /// A shock has grown and faded before it was pooled, so its scale and alpha are restored.
    /// </summary>
    public GameObject GetEffectShockColorFromPool(List<GameObject> list, Tile tile)
    {
        GameObject obj = TakeFromPool(list, tile.transform.position);
        obj.transform.localScale = Vector3.one;
        SpriteRenderer render = obj.GetComponent<SpriteRenderer>();
        if (render != null)
        {
            Color color = render.color;
            color.a = 1f;
            render.color = color;
        }
        return obj;
    }

    /// <summary>
    /// Unlike the shock variant, this leaves scale and alpha as they were when the object was
    /// pooled.
    /// </summary>
    public GameObject GetEffectOrderColorFromPool(List<GameObject> list, Tile tile)
    {
        return TakeFromPool(list, tile.transform.position);
    }

    public GameObject GetEffectBonusFromPool(List<GameObject> list, Vector3 position)
    {
        return TakeFromPool(list, position);
    }

    private GameObject TakeFromPool(List<GameObject> list, Vector3 position)
    {
        // Taking from the end means removal needs no shifting; the list must not be empty, because
        // index -1 throws ArgumentOutOfRangeException.
        GameObject obj = list[list.Count - 1];
        list.RemoveAt(list.Count - 1);
        obj.transform.position = position;
        obj.SetActive(true);
        return obj;
    }

    public void AddShockColorToPool(GameObject obj, List<GameObject> list)
    {
        AddToPool(obj, list);
    }

    public void AddOrderColorToPool(GameObject obj, List<GameObject> list)
    {
        AddToPool(obj, list);
    }

    public void AddBonusToPool(GameObject obj, List<GameObject> list)
    {
        AddToPool(obj, list);
    }

    private void AddToPool(GameObject obj, List<GameObject> list)
    {
        // A second add of the same object is ignored, otherwise the object could be handed out
        // twice while in use; Contains scans the whole list.
        if (obj == null || list.Contains(obj))
        {
            return;
        }
        // Cancelling tweens first stops a running tween from moving or fading the object after it
        // is pooled or reused.
        LeanTween.cancel(obj);
        obj.SetActive(false);
        list.Add(obj);
    }

    /// <summary>
    /// A pooled tile, or a new one from the tile prefab when the pool is empty.
    /// </summary>
    public Tile GetTile()
    {
        Tile tile;
        if (List_Tile.Count > 0)
        {
            tile = List_Tile[List_Tile.Count - 1];
            List_Tile.RemoveAt(List_Tile.Count - 1);
            tile.gameObject.SetActive(true);
        }
        else
        {
            tile = GamePlayController.gamePlayController.mapController.tileSpawner.CreateNewTile();
        }
        // Reset for both pooled and new tiles, so neither starts marked as clearing, moving or
        // matched.
        tile.isOnClearingProcess = false;
        tile.isMoving = false;
        tile.isMatch = false;
        // A tile cleared during its transform spin comes back upright and free to match.
        tile.isTransforming = false;
        tile.transform.localEulerAngles = Vector3.zero;
        tile.transform.localScale = Vector3.one;
        return tile;
    }

    public void AddTileToPool(Tile tile)
    {
        if (List_Tile.Contains(tile))
        {
            return;
        }
        LeanTween.cancel(tile.gameObject);
        // Links to the old grid, sugar and watermelon objects are dropped so the next use of the
        // tile does not act on them.
        tile.grid = null;
        tile.sugar_scr = null;
        tile.watermelon_Org = null;
        tile.watermelon_I.Clear();
        // Turns off the enhance sprite so a reused tile does not show it.
        tile.SetEnableSpriteRender(tile.enhanceRender, false);
        // Kept under this manager's transform while pooled.
        tile.transform.SetParent(transform);
        tile.gameObject.SetActive(false);
        List_Tile.Add(tile);
    }
}
