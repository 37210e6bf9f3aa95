using UnityEngine;

/// <summary>
/// Holds the menu's panels as children and shows one at a time; savedName is the panel last
/// opened, so a closing popup can bring it back.
/// </summary>
public class AllPanel : MonoBehaviour
{
    public string savedName;

    public void OnClickButton(string name)
    {
        savedName = name;
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            child.SetActive(child.name == name);
        }
    }
}
