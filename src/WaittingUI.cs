/*
 * Manages waiting overlays cloned from a hidden CellTemp child, each keyed by a string and placed
 * under a given parent or under this object. _Awake must run before Show because it creates the
 * lookup and the list. Show creates or reuses an overlay and sets its text, Hide deactivates it,
 * and HasOpenedUI checks every overlay ever created.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaittingUI : InstanceMonoBase<WaittingUI>
{
    [System.Serializable]
    public class Cell
    {
        public RectTransform rectTransform;
        public GameObject gameObject;
        public Text text_desc;
        /// <summary>
        /// Show leaves a cell untouched while this is above zero, and Hide sets it back to zero.
        /// </summary>
        public int status ;

        /// <summary>
        /// Names the clone after its parent and expects a Content/Text child that holds a Text
        /// component.
        /// </summary>
        public Cell(Transform t)
        {
            this.rectTransform = t as RectTransform;
            this.gameObject = t.gameObject;
            gameObject.name = "Waitting_" + t.parent.name;
            this.text_desc = rectTransform.Find("Content/Text").GetComponent<Text>();
            gameObject.SetActive(true);
        }
    }
    List<Cell> cells;
    Dictionary<string, Cell> usedCells;
    Transform cellTemp;
    protected override void _Awake()
    {
        cells = new List<Cell>();
        usedCells = new Dictionary<string, Cell>();
        cellTemp = transform.Find("CellTemp");
        cellTemp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses the parent's name as the key, so two parents with the same name share one overlay.
    /// </summary>
    public void Show(Transform _p, string _desc = "")
    {
        Show(_p.name, _p, _desc);
    }
    public void Show(string _key, Transform _p = null, string _desc = "")
    {
        // A key is created once, and again if its overlay went with a destroyed parent; a later
        // call with a different parent still reuses a live overlay where it was placed.
        if (!usedCells.TryGetValue(_key, out var cell) || !cell.gameObject)
        {
            if (!_p)
            {
                _p = transform;
            }

            cell = new Cell(Instantiate(cellTemp, _p).transform);
            usedCells[_key] = cell;
            cells.Add(cell);
        }
        if (cell.status > 0)
        {
            return;
        }
        cell.gameObject.SetActive(true);

        if (string.IsNullOrEmpty(_desc))
        {
            cell.text_desc.gameObject.SetActive(false);
        }
        else
        {
            cell.text_desc.gameObject.SetActive(true);
            cell.text_desc.text = _desc;
        }
    }

    public void Hide(string _key)
    {
        if (usedCells.TryGetValue(_key, out var cell) && cell.gameObject)
        {
            cell.status = 0;
            cell.gameObject.SetActive(false);
        }
    }

    public bool HasOpenedUI()
    {
        var index = 0;
        // Destroyed overlays stay in the list and are skipped by the Unity object check. Because
        // activeSelf ignores parents, an overlay under an inactive parent still counts as open.
        while(index < cells.Count){
            if (cells[index].gameObject && cells[index].gameObject.activeSelf)
            {
                return true;
            }
            index++;
        }
        return false;
    }
}
