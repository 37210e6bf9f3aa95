using UnityEngine;

/// <summary>
/// Colour sugar: one hidden child per colour it needs, named by the colour. A hit of a new colour shows its part.
/// </summary>
public class sugarColor : MonoBehaviour
{
    public bool SetandShow(string color)
    {
        Transform part = string.IsNullOrEmpty(color) ? null : transform.Find(color);
        if (part == null || part.gameObject.activeSelf)
        {
            return false;
        }
        part.gameObject.SetActive(true);
        return true;
    }
}
