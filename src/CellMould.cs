/*
 * Small helpers for Unity UI lists and password fields. CellMould records a list's content area,
 * the cell spacing and its template cell's size. BaseCell caches a cell's transform parts and
 * switches it on. PasswordShower wires two buttons that switch an InputField between showing and
 * masking its text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

// 格子模板
public class CellMould
{
    public float cellSpace;
    public List<BaseCell> cells;
    public GameObject cellTemp;
    public RectTransform content;
    public float cellWidth;
    public float cellHeight;

    public CellMould(RectTransform _c, float _cs)
    {
        cellSpace = _cs;
        cells = new List<BaseCell>();
        content = _c;
        // content must have a direct child named CellTemp, or Find returns null and .gameObject
        // throws. The template's sizeDelta sets the cell width and height.
        cellTemp = content.Find("CellTemp").gameObject;
        cellWidth = cellTemp.GetComponent<RectTransform>().sizeDelta.x;
        cellHeight = cellTemp.GetComponent<RectTransform>().sizeDelta.y;
    }

}

[System.Serializable]
public class BaseCell
{
    public RectTransform rectTransform;
    public GameObject gameObject;
    public Transform transform;
    public bool activeSelf { get { return gameObject.activeSelf; }
        set {
            // Calls SetActive only when the requested state differs from the current one.
            if ((value && !gameObject.activeSelf) || (!value && gameObject.activeSelf))
            {
                gameObject.SetActive(value);
            }
        }
    }

    public BaseCell(Transform t)
    {
        transform = t;
        // Stays null when t is not a RectTransform.
        rectTransform = t as RectTransform;
        gameObject = t.gameObject;
        gameObject.SetActive(true);
    }
}


[System.Serializable]
public class PasswordShower
{
    Transform parent;
    InputField inputField;
    GameObject gob_showpsw;
    GameObject gob_hidepsw;

    public PasswordShower(Transform t)
    {
        parent = t;
        // This constructor expects the InputField to be on t itself.
        inputField = parent.GetComponent<InputField>();

        Init();
    }

    public PasswordShower(InputField p)
    {
        parent = p.transform;
        inputField = p;

        Init();
    }

    void Init()
    {
        // parent needs children named OnShowPSW and OnHidePSW, each carrying a Button.
        gob_showpsw = parent.Find("OnShowPSW").gameObject;
        gob_hidepsw = parent.Find("OnHidePSW").gameObject;

        gob_showpsw.GetComponent<Button>().onClick.AddListener(OnShowPSW);
        gob_hidepsw.GetComponent<Button>().onClick.AddListener(OnHidePSW);
    }

    public void OnShowPSW()
    {
        gob_showpsw.SetActive(false);
        gob_hidepsw.SetActive(true);
        inputField.contentType = InputField.ContentType.Standard;
        // Redraws the label right away so the new content type shows without waiting for further
        // input.
        inputField.ForceLabelUpdate();
    }

    public void OnHidePSW()
    {
        gob_showpsw.SetActive(true);
        gob_hidepsw.SetActive(false);
        inputField.contentType = InputField.ContentType.Password;
        inputField.ForceLabelUpdate();

    }
}
