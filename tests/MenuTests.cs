// M1-M4: music, the shop item popup, the daily reward badge and the UI helpers, through the
// example's menu scene and its commands.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the menu scene through Host commands. The constructor's Fresh.Game leaves Contance.MODE
/// null, so each test sets the mode it needs.
/// </summary>
public class MenuTests
{
    public MenuTests() { Fresh.Game(); }

    /// <summary>
    /// The build index matters because scene 3 hides the dark panel on close.
    /// </summary>
    static void Start(int buildIndex = 1)
    {
        Host.Start(new[] { "--scene", "menu", "--build-index", buildIndex.ToString() });
    }

    /// <summary>
    /// A missing child makes this throw, which fails the test.
    /// </summary>
    static GameObject Child(Component parent, string name) { return parent.transform.Find(name).gameObject; }

    [Fact]
    public void M1_MusicPlaysEachScreenWinAndLoseOnceAndMutes()
    {
        // Starting the menu plays the home clip, looped.
        Start();
        var m = MusicController.music;
        var src = m.audioSource;
        Assert.Equal("home", src.clip.name);
        Assert.True(src.isPlaying && src.loop);
        new GameObject("Copy").AddComponent<MusicController>();   // a second copy goes at once
        // The copy is gone, and the static still points at the first controller.
        Assert.Same(m, MusicController.music);
        Assert.Single(Object.FindObjectsOfType<MusicController>());

        // "map" keeps the home clip but lowers the volume to 0.5.
        Host.Execute("music map");
        Assert.Equal(("home", 0.5f), (src.clip.name, src.volume));
        // Game music depends on Contance.MODE. classic picks play1 or play2 at 0.6, and
        // boss_battle plays boss at 0.8.
        Contance.MODE = "classic";
        Host.Execute("music game");
        Assert.Contains(src.clip.name, new[] { "play1", "play2" });
        Assert.Equal(0.6f, src.volume);
        Contance.MODE = "boss_battle";
        Host.Execute("music game");
        Assert.Equal(("boss", 0.8f), (src.clip.name, src.volume));

        // win plays at 0.9 and lose at 0.7. After one of them has played, a second request for it
        // is ignored.
        Host.Execute("music win");
        Assert.Equal(("win", 0.9f), (src.clip.name, src.volume));
        Host.Execute("music lose");
        Host.Execute("music win");                                   // win plays only once
        Assert.Equal(("lose", 0.7f), (src.clip.name, src.volume));
        Host.Execute("music home");
        Host.Execute("music lose");                                  // and so does lose
        Assert.Equal("home", src.clip.name);

        // off and on only toggle the source's mute flag.
        Host.Execute("music off");
        Assert.True(src.mute);
        Host.Execute("music on");
        Assert.False(src.mute);
    }

    [Theory]
    [InlineData(50, 50, true)]    // coins equal to the price are enough
    [InlineData(50, 51, false)]
    public void M2_ItemPopupShowsCoinsAndTheBuyOrBuyCoinsButton(int coins, int price, bool canBuy)
    {
        Start();
        // The popup compares coins with the price, so 50 against 50 can buy, while 50 against 51
        // shows the buy-coins button. The free-coins button stays hidden in both cases.
        Host.Execute("coins " + coins);
        Host.Execute("item " + price);
        var bg2 = MenuScene.Bg2;
        Assert.Equal(coins.ToString(), bg2.ownCoins.text);
        Assert.Equal(canBuy ? "Are you sure to buy a item?" : "You don't have enough coins!", bg2.testtt.text);
        Assert.Equal((canBuy, !canBuy, false), (bg2.buyButton.activeSelf, bg2.buyCoinsBT.activeSelf, bg2.getFreeCoinsBT.activeSelf));
    }

    [Theory]
    [InlineData(true, 1, false)]   // the start popup slides back; the dark panel stays under it
    [InlineData(false, 1, true)]   // the saved panel comes back
    [InlineData(true, 3, false)]   // scene 3 hides the dark panel even over the start popup
    public void M2_CloseSlidesThePopupOutAndRestoresWhatWasUnder(bool startPopup, int buildIndex, bool savedPanel)
    {
        // The order matters: the Shop panel is opened and saved before the item popup covers it,
        // and closing restores it.
        Start(buildIndex);
        Host.Execute("panel Shop");
        Host.Execute("startpopup " + (startPopup ? "on" : "off"));
        Host.Execute("coins 10");
        Host.Execute("item 5");
        var bg2 = MenuScene.Bg2;
        Child(MenuScene.Panels, "Shop").SetActive(false);          // hidden while the item popup is open
        Engine.Frame();

        Assert.True(Child(bg2, "Close").GetComponent<Button>().Click());
        // After 0.1 s the popup is still active above y 0, mid-slide. After 0.3 s more the tween
        // has ended at y 11 and hidden it.
        Engine.Run(0.1f);
        Assert.True(bg2.gameObject.activeSelf && bg2.transform.position.y > 0f);   // still sliding
        Engine.Run(0.3f);
        Assert.False(bg2.gameObject.activeSelf);                     // HideBg2 through oncomplete
        Assert.Equal(11f, bg2.transform.position.y, 3);
        // The start popup comes back only if it was on, slid to x 0. The Shop panel returns only
        // without it, and the dark panel stays only with it outside scene 3.
        Assert.Equal(startPopup, bg2.StartPopup.activeSelf);
        if (startPopup) Assert.Equal(0f, bg2.StartPopup.transform.position.x, 3);
        Assert.Equal(savedPanel, Child(MenuScene.Panels, "Shop").activeSelf);
        Assert.Equal(startPopup && buildIndex != 3, bg2.panel.activeSelf);
    }

    [Theory]
    [InlineData(null, true)]       // no stored date
    [InlineData("23", false)]
    [InlineData("25", true)]
    public void M3_RewardBadgeShowsWhenADayHasPassed(string hoursAgo, bool shown)
    {
        Start();
        // "playdate" stores a last-play time that many hours back, or none at all.
        Host.Execute("playdate " + (hoursAgo ?? "none"));
        Host.Execute("wait 9");
        Assert.True(MenuScene.Reward.notifyObj.activeSelf);          // the first check saw no date
        Host.Execute("wait 1");                                      // checked again after 10 s
        // 23 hours is under a day, so the badge and circle hide. 25 hours, or no date, shows them.
        Assert.Equal(shown, MenuScene.Reward.notifyObj.activeSelf);
        Assert.Equal(shown, MenuScene.Reward.circle.activeSelf);
    }

    [Fact]
    public void M4_CellMouldFindsItsCellTempAndBaseCellToggles()
    {
        Start();
        Assert.Equal((100f, 40f), (MenuScene.Mould.cellWidth, MenuScene.Mould.cellHeight));   // the CellTemp's size
        // Each add makes an active cell under the content transform.
        Host.Execute("cell add");
        Host.Execute("cell add");
        var cells = MenuScene.Mould.cells;
        Assert.True(cells.All(c => c.activeSelf && c.transform.parent == MenuScene.Mould.content));
        // Toggling cell 0 leaves cell 1 untouched.
        Host.Execute("cell 0 off");
        Assert.Equal((false, true), (cells[0].gameObject.activeSelf, cells[1].activeSelf));
        Host.Execute("cell 0 on");
        Assert.True(cells[0].gameObject.activeSelf);
    }

    [Fact]
    public void M4_PasswordShowerShowsAndHidesThePassword()
    {
        Start();
        var field = MenuScene.PasswordField;
        // Each button switches the content type and swaps which of the two buttons is visible.
        Assert.Contains("clicked", Host.Execute("click Canvas/Password/OnShowPSW"));
        Assert.Equal(InputField.ContentType.Standard, field.contentType);
        Assert.Equal((false, true), (Child(field, "OnShowPSW").activeSelf, Child(field, "OnHidePSW").activeSelf));
        Assert.Contains("clicked", Host.Execute("click Canvas/Password/OnHidePSW"));
        Assert.Equal(InputField.ContentType.Password, field.contentType);
        Assert.Equal((true, false), (Child(field, "OnShowPSW").activeSelf, Child(field, "OnHidePSW").activeSelf));
    }

    [Fact]
    public void M4_ImageSpinerTurnsAtItsSpeed()
    {
        Start();
        var t = MenuScene.Spinner.transform;
        float before = t.eulerAngles.z;
        Engine.Run(0.5f);
        // Folds the angle difference into [-180, 180). For example, 10 to 270 gives ((260 % 360) +
        // 540) % 360 - 180 = -100, which is -200 a second for 0.5 s. The range allows 4 degrees
        // either way for frame steps.
        float turned = ((t.eulerAngles.z - before) % 360f + 540f) % 360f - 180f;
        Assert.InRange(turned, -104f, -96f);                        // speed -200 a second
    }
}
