using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup before a level. numberItem1 to 3 show the booster counts kept in PlayerPrefs under
/// numberitem1 to 3; Booster.Activate rewrites them after each use.
/// </summary>
public class PopupStartController : MonoBehaviour
{
    public Text numberItem1;
    public Text numberItem2;
    public Text numberItem3;

    private void OnEnable()
    {
        numberItem1.text = PlayerPrefs.GetInt("numberitem1").ToString();
        numberItem2.text = PlayerPrefs.GetInt("numberitem2").ToString();
        numberItem3.text = PlayerPrefs.GetInt("numberitem3").ToString();
    }
}
