// The gameplay scene's booster bar below the board: three boosters, each under its Button with its
// sprite, tutorial hand and effect skeleton, and the start popup with the three counts.
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static class BoosterScene
{
    public static PopupStartController Popup;
    public static Booster[] Boosters;

    /// <summary>Builds the boosters two units below map's origin, two apart, in the order of the
    /// popup's numbers (numberitem1 ROW_BREAKER, numberitem2 COLUMN_BREAKER, numberitem3 BREAKER),
    /// and adds the command `boosters N1 N2 N3`.</summary>
    public static void Build(MapController map)
    {
        Popup = Host.Add<PopupStartController>("PopupStart", null, true, p =>
        {
            p.numberItem1 = Host.Add<Text>("numberItem1", p.transform);
            p.numberItem2 = Host.Add<Text>("numberItem2", p.transform);
            p.numberItem3 = Host.Add<Text>("numberItem3", p.transform);
        });

        Booster.BoosterType[] types = { Booster.BoosterType.ROW_BREAKER, Booster.BoosterType.COLUMN_BREAKER, Booster.BoosterType.BREAKER };
        Boosters = new Booster[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            var button = Host.Add<Button>("BoosterButton" + (i + 1), null, true);
            button.transform.position = map.transform.position + new Vector3(2 * i, -2f, 0f);
            var item = Host.Make(types[i].ToString(), button.transform);
            item.SetActive(false);
            item.layer = LayerMask.NameToLayer("UI");
            item.AddComponent<BoxCollider2D>();
            var booster = item.AddComponent<Booster>();
            booster.type = types[i];
            booster.popupStartController = Popup;
            booster.touchInputMask = 1 << map.gridPrefab.gameObject.layer;
            booster.itemSprite = Host.Add<SpriteRenderer>("Sprite", item.transform);
            booster.itemSprite.sprite = Sprite.Create("booster_" + types[i]);
            booster.hand = Host.Add<SpriteRenderer>("Hand", item.transform).gameObject;
            booster.hand.SetActive(false);
            booster.skeleton = Host.Add<SkeletonAnimation>("Effect", item.transform);
            item.SetActive(true);
            Boosters[i] = booster;
        }

        // Sets the counts kept in PlayerPrefs and shows them in the popup.
        Host.Commands["boosters N1 N2 N3"] = a =>
        {
            for (int i = 0; i < 3; i++)
            {
                PlayerPrefs.SetInt("numberitem" + (i + 1), int.Parse(a[i]));
            }
            Popup.gameObject.SetActive(false);
            Popup.gameObject.SetActive(true);
            System.Console.WriteLine("boosters: " + Popup.numberItem1.text + " " + Popup.numberItem2.text + " " + Popup.numberItem3.text);
        };
    }
}
