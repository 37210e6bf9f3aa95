/*
 * Drives a draggable booster item built on UsableItem. The owned count for each BoosterType lives
 * in PlayerPrefs and is reloaded in Awake and IsUsable. Update moves the item sprite with the
 * pointer and raycasts for the grid under it. Activate passes that grid to ComboController and
 * spends one use on success; after the combo's delay it returns the sprite and restarts the map's
 * processing phase. ShowTutorialCombo loops a hand animation that drags a copy of the item to a
 * tile until the static instructing flag is cleared.
 */
using System.Collections;
using UnityEngine;

public class Booster : UsableItem
{
    [System.Serializable]
    public enum BoosterPrice
    {
        BREAKER = 50,
        COLUMN_BREAKER = 100,
        ROW_BREAKER = 100,
    }

    [System.Serializable]
    public enum BoosterType
    {
        BREAKER = 0,
        COLUMN_BREAKER = 1,
        ROW_BREAKER = 2,
    }

    public PopupStartController popupStartController;

    private static float timeMoveHand = 8f;

    /// <summary>
    /// These depths keep the hand (-4) in front of the moving copy (-3), and the copy in front of a
    /// lifted gem (-1). The gem goes back to its base depth (-0.2) afterwards.
    /// </summary>
    private static float zGemBasePos = -0.2f;
    private static float zGemPos = -1f;
    private static float zMoveItemPos = -3f;
    private static float zHandPos = -4f;

    private Transform originTranform;

    public BoosterType type;

    public GameObject hand;

    /// <summary>
    /// Static, so one flag controls every booster's tutorial loop; Awake resets it to false.
    /// </summary>
    public static bool instructing = false;
    private GameObject dest;

    #region Unity

    private void Awake()
    {
        originTranform = transform;

        instructing = false;

        UpdateDisplay();

        // BREAKER reads numberitem3, COLUMN_BREAKER reads numberitem2 and ROW_BREAKER reads
        // numberitem1. Activate saves to the same keys.
        if (type == BoosterType.BREAKER)
        {
            counter = PlayerPrefs.GetInt("numberitem3");
        }
        if(type == BoosterType.COLUMN_BREAKER)
        {
            counter = PlayerPrefs.GetInt("numberitem2");
        }
        if (type == BoosterType.ROW_BREAKER)
        {
            counter = PlayerPrefs.GetInt("numberitem1");
        }
        UpdateDisplay();
        // The parent button starts disabled.
        gameObject.GetComponentInParent<UnityEngine.UI.Button>().enabled = false;
    }

    private void Update()
    {
        if (isSelected)
        {
            Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            position.z = 0;

            // The grid raycast runs only when the pointer, projected onto z 0, has moved.
            if (position != lastPosition)
            {
                itemSprite.transform.position = position;
                lastPosition = position;

                selectedGrid = GetCurrentGrid();
            }
        }
    }

    #endregion Unity

    #region Setters and Activators

    /// <summary>
    /// Reloads the count from PlayerPrefs before checking, so uses changed elsewhere are seen. A
    /// count of zero returns false and leaves the button as it was. Otherwise the parent button is
    /// disabled while the item is in use.
    /// </summary>
    public override bool IsUsable()
    {
        if (type == BoosterType.BREAKER)
        {
            counter = PlayerPrefs.GetInt("numberitem3");
        }
        if (type == BoosterType.COLUMN_BREAKER)
        {
            counter = PlayerPrefs.GetInt("numberitem2");
        }
        if (type == BoosterType.ROW_BREAKER)
        {
            counter = PlayerPrefs.GetInt("numberitem1");
        }
        if (counter == 0)
        {
            return false;
        }
        gameObject.GetComponentInParent<UnityEngine.UI.Button>().enabled = false;
        return true;
    }

    /// <summary>
    /// Re-enables the parent button that IsUsable disabled.
    /// </summary>
    public override void OnFailedToUse()
    {
        gameObject.GetComponentInParent<UnityEngine.UI.Button>().enabled = true;
    }

    public override bool Activate(Grid grid = null)
    {
        float delayTimeToReturn = 0f;

  
        // ActiveCombo fills delayTimeToReturn through ref. If it leaves the value unchanged, the
        // return below runs with no delay.
        bool actived = ComboController.ActiveCombo(type, grid, skeleton, ref delayTimeToReturn);

        if (actived)
        {
            // Raised for the length of the combo and lowered in the delayed callback below.
            GamePlayController.gamePlayController.gameInterceptorCount++;

            // A use is spent only while the count is above zero. The new count is written to the
            // key for this type, shown on the start popup and saved at once.
            if (counter > 0)
            {
                Debug.Log(counter);
                counter--;
               
                if (type == BoosterType.BREAKER)
                {
                    PlayerPrefs.SetInt("numberitem3", counter);
                    popupStartController.numberItem3.text = counter.ToString();
                }
                if (type == BoosterType.COLUMN_BREAKER)
                {
                    PlayerPrefs.SetInt("numberitem2", counter);
                    popupStartController.numberItem2.text = counter.ToString();
                }
                if (type == BoosterType.ROW_BREAKER)
                {
                    PlayerPrefs.SetInt("numberitem1", counter);
                    popupStartController.numberItem1.text = counter.ToString();
                }

                PlayerPrefs.Save();
            }

            if (fillerType != FillerType.FILL_NONE)
            {
                filler = 0f;
            }

            UpdateDisplay();

            GamePlayController.gamePlayController.mapController.HideHelp();
            GamePlayController.gamePlayController.helpDelay = GamePlayController.HELP_DELAY;
        }

        // Runs whether or not the combo activated: the sprite returns and processing restarts
        // after the combo's delay. The guard keeps the shared interceptor count from dropping
        // below zero.
        LeanTween.delayedCall(delayTimeToReturn, () =>
        {
            MoveSpriteBackToRoot();
            GamePlayController.gamePlayController.mapController.StartProcessingPhase(false);
            GamePlayController.gamePlayController.dropFlag = true;

            if (GamePlayController.gamePlayController.gameInterceptorCount > 0)
            {
                GamePlayController.gamePlayController.gameInterceptorCount--;
            }
        });

        return actived;
    }
    #endregion Setters and Activators

    #region Gesture

    /// <summary>
    /// A raycast with zero direction at the pointer acts as a point test against colliders in
    /// touchInputMask. It returns the Grid on the hit object, or null when nothing is hit.
    /// </summary>
    private Grid GetCurrentGrid()
    {
        Vector2 point = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);

        hit = Physics2D.Raycast(point, Vector2.zero, Mathf.Infinity, touchInputMask);
        if (hit.collider != null)
        {
            return hit.transform.gameObject.GetComponent<Grid>();
        }
       
        return null;
    }

    /// <summary>
    /// Cancelling first stops a running tween from moving the sprite again after it is reset to its
    /// parent's origin.
    /// </summary>
    public override void MoveSpriteBackToRoot()
    {
        LeanTween.cancel(itemSprite.gameObject);
        itemSprite.transform.localPosition = Vector3.zero;
    }

    #endregion Gesture

    /// <summary>
    /// The copy is placed at the sprite's position at zMoveItemPos, with the hand just in front of
    /// it; the real sprite stays where it is.
    /// </summary>
    public override void ShowTutorialCombo(Grid grid)
    {
        GameObject clone = Instantiate(itemSprite.gameObject, itemSprite.transform.position, Quaternion.identity);

        Vector3 sourcePos = new Vector3(itemSprite.transform.position.x, itemSprite.transform.position.y, zMoveItemPos);

        clone.transform.SetParent(itemSprite.transform.parent);
        clone.transform.position = sourcePos;
        clone.transform.localScale = itemSprite.transform.localScale;

        hand.transform.position = new Vector3(sourcePos.x, sourcePos.y, zHandPos);
        hand.SetActive(true);

  
        Booster.instructing = true;
        StartCoroutine(HandleInstruct(clone, sourcePos, grid));
    }

    /// <summary>
    /// Each cycle lifts the target tile to zGemPos, moves the copy and hand to it over 8/15 ≈ 0.53
    /// s, hides both, resets them to the source and waits 8/5 = 1.6 s. The flag is checked only
    /// between cycles, so clearing it ends the loop after the current cycle. The copy is then
    /// destroyed and the tile returned to zGemBasePos. Without a grid the target is the world
    /// origin.
    /// </summary>
    private IEnumerator HandleInstruct(GameObject obj, Vector3 source, Grid grid)
    {
        while (Booster.instructing)
        {
            obj.SetActive(true);
            hand.SetActive(true);

            Vector3 destPos = new Vector3(0, 0, zMoveItemPos);

            if (grid != null)
            {
                destPos = grid.GetTile().gameObject.transform.position;
                destPos = new Vector3(destPos.x, destPos.y, zMoveItemPos);

                grid.GetTile().gameObject.transform.localPosition = new Vector3(grid.GetTile().gameObject.transform.localPosition.x, grid.GetTile().gameObject.transform.localPosition.y, zGemPos);
            }

            // The item and the hand are dragged to the target while they show.
            LeanTween.move(obj, destPos, timeMoveHand / 15f);
            LeanTween.move(hand, new Vector3(destPos.x, destPos.y, zHandPos), timeMoveHand / 15f);

            yield return new WaitForSeconds(timeMoveHand / 15f);

            LeanTween.cancel(obj);
            LeanTween.cancel(hand);
            obj.SetActive(false);
            hand.SetActive(false);

            obj.transform.position = source;
            hand.transform.position = new Vector3(source.x, source.y, zHandPos);

            yield return new WaitForSeconds(timeMoveHand / 5f);
        }

        Destroy(obj);
        hand.SetActive(false);

        if (grid != null)
        {
            grid.GetTile().gameObject.transform.localPosition = new Vector3(grid.GetTile().gameObject.transform.localPosition.x, grid.GetTile().gameObject.transform.localPosition.y, zGemBasePos);
        }
        yield return null;
    }
}
