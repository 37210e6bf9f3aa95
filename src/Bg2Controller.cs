/*
 * Runs a purchase confirmation popup. SetPriceItem stores an item price and compares it with the
 * saved coin balance to choose the message and which buttons show. CloseButton slides the popup
 * off screen and deactivates it once the slide ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class Bg2Controller : MonoBehaviour
{
    public Text ownCoins;
    public GameObject StartPopup;
    public AllPanel allPanel;
    public GameObject panel;
    public Text testtt;
    public GameObject buyButton;
    public GameObject getFreeCoinsBT;
    public GameObject buyCoinsBT;

    public SizeScroll sizeScroll;

    /// <summary>
    /// Price of the item on offer, compared with the saved "coins" balance each time checkPriceItem
    /// runs.
    /// </summary>
    int priceItem;
    public void SetPriceItem(int _priceItem)
    {
        priceItem = _priceItem;
        checkPriceItem();
    }
    /// <summary>
    /// Reads the "coins" key on every call, so the check sees coins gained or spent elsewhere. For
    /// example, 120 coins at price 100 shows the confirm text and the buy button, while 80 coins
    /// shows the not-enough text and the buy-coins button. The free-coins button is hidden in both
    /// branches.
    /// </summary>
    public void checkPriceItem()
    {
        int coins = PlayerPrefs.GetInt("coins");
        ownCoins.text = coins.ToString();
        if(coins >= priceItem)
        {
            testtt.text = "Are you sure to buy a item?";
            buyButton.SetActive(true);
            getFreeCoinsBT.SetActive(false);
            buyCoinsBT.SetActive(false);
        }
        else
        {
            testtt.text = "You don't have enough coins!";
            buyButton.SetActive(false);
            getFreeCoinsBT.SetActive(false);
            buyCoinsBT.SetActive(true);
        }
    }

    /// <summary>
    /// Passing isOtherBT as true skips restoring the start popup or panel; the popup only slides
    /// away.
    /// </summary>
    public void CloseButton(bool isOtherBT)
    {
        SoundController.sound.Click();
        if (!isOtherBT)
        {
            if (StartPopup != null && StartPopup.activeInHierarchy)
            {
                iTween.MoveTo(StartPopup, iTween.Hash("position", new Vector3(0f, 0f, 0f), "time", 0.25f, "easetype", iTween.EaseType.easeOutBack));
            }
            else if (allPanel != null)
            {
                allPanel.OnClickButton(allPanel.savedName);
            }
            // The panel is hidden only when the start popup exists but is not shown, or when the
            // active scene has build index 3.
            if (panel != null && StartPopup != null && !StartPopup.activeInHierarchy)
            {
                panel.SetActive(false);
            }
            else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 3)
            {
                panel.SetActive(false);
            }
        }
        // iTween calls HideBg2 by name on this object when the slide to y 11 finishes, so renaming
        // that method stops the popup from being deactivated.
        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0f, 11f, 0f), "time", 0.25f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "HideBg2", "oncompletetarget", this.gameObject));
    }

    private void HideBg2()
    {
        gameObject.SetActive(false);
    }
}
