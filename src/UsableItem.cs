using Spine.Unity;
using UnityEngine;

/// <summary>
/// How an item refills between uses. FILL_NONE items are limited by counter alone.
/// </summary>
public enum FillerType
{
    FILL_NONE,
}

/// <summary>
/// An item the player drags from the bar onto the board. Pressing it picks it up when IsUsable;
/// the subclass moves itemSprite after the pointer and keeps selectedGrid up to date. Releasing it
/// over a grid runs Activate, any other release calls OnFailedToUse.
/// </summary>
public abstract class UsableItem : MonoBehaviour
{
    public int counter;

    public SpriteRenderer itemSprite;

    public SkeletonAnimation skeleton;

    /// <summary>
    /// Layers raycast for the grid under the pointer.
    /// </summary>
    public LayerMask touchInputMask;

    public FillerType fillerType = FillerType.FILL_NONE;

    public float filler;

    protected bool isSelected;

    protected Vector3 lastPosition;

    protected Grid selectedGrid;

    protected RaycastHit2D hit;

    public abstract bool IsUsable();

    public abstract void OnFailedToUse();

    public abstract bool Activate(Grid grid = null);

    public abstract void MoveSpriteBackToRoot();

    public abstract void ShowTutorialCombo(Grid grid);

    /// <summary>
    /// A spent item is drawn half transparent.
    /// </summary>
    public void UpdateDisplay()
    {
        itemSprite.color = counter > 0 ? Color.white : new Color(1f, 1f, 1f, 0.5f);
    }

    private void OnMouseDown()
    {
        if (IsUsable())
        {
            isSelected = true;
        }
        else
        {
            OnFailedToUse();
        }
    }

    private void OnMouseUp()
    {
        if (!isSelected)
        {
            return;
        }
        isSelected = false;

        if (selectedGrid != null)
        {
            // Activate sends the sprite back itself, after the effect.
            if (!Activate(selectedGrid))
            {
                OnFailedToUse();
            }
        }
        else
        {
            MoveSpriteBackToRoot();
            OnFailedToUse();
        }
        selectedGrid = null;
    }
}
