// The menu scene: the shop item popup (Bg2Controller) over the start popup and the saved panels
// (AllPanel), the daily reward badge (NotifyRwd), music and sounds, and the UI helpers of CellMould.cs
// and ImageSpiner. Option: --build-index N (the scene's build index, which Bg2Controller reads; 1 if
// not given). Commands: coins N | item PRICE | startpopup on|off | panel NAME | playdate HOURS|none |
// music home|map|game|win|lose|on|off | cell add|I on|off; buttons: click Canvas/Bg2/Close,
// click Canvas/Password/OnShowPSW (or OnHidePSW).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the menu scene: it sets the build index, starts the home music, and lays out the saved
/// panels, start popup, dark panel, item popup, reward badge, cell list, password field and spinner
/// under one canvas. The static fields keep these objects so the input commands and Look can reach
/// them after Build returns. Commands change state through PlayerPrefs, MusicController.music or
/// the objects themselves, and Look prints the resulting on/off states, positions and music status.
/// </summary>
public static class MenuScene
{
    public static Bg2Controller Bg2;
    public static AllPanel Panels;
    public static NotifyRwd Reward;
    public static CellMould Mould;
    public static InputField PasswordField;
    public static ImageSpiner Spinner;

    public static void Build(string[] args)
    {
        int index = 1;
        // A trailing --build-index with no value is ignored; ++i skips the value after the option.
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--build-index") index = int.Parse(args[++i]);
        // Set before Bg2Controller is added, so it sees this index.
        SceneManager.SetActiveScene(index);

        // Clip 0 is home and map music, 1 and 2 gameplay, the last boss music.
        Host.Audio(new[] { "home", "play1", "play2", "boss" }, new[] { 0.5f, 0.6f, 0.6f, 0.8f }, 0.9f, 0.7f);
        MusicController.music.PlayOnHome();

        var canvas = Host.Add<Canvas>("Canvas", null, true).transform;
        Panels = Host.Add<AllPanel>("AllPanel", canvas);
        // The three named children must exist before OnClickButton("Home") selects one.
        foreach (var n in new[] { "Home", "Shop", "Map" }) Host.Make(n, Panels.transform);
        Panels.OnClickButton("Home");

        var start = Host.Make("StartPopup", canvas);
        start.SetActive(false);
        var panel = Host.Make("Panel", canvas);
        panel.SetActive(false);

        Bg2 = Host.Add<Bg2Controller>("Bg2", canvas);
        var t = Bg2.transform;
        Bg2.StartPopup = start;
        Bg2.panel = panel;
        Bg2.allPanel = Panels;
        Bg2.ownCoins = Host.Add<Text>("Coins", t);
        Bg2.testtt = Host.Add<Text>("Message", t);
        Bg2.buyButton = Host.Add<Button>("Buy", t).gameObject;
        Bg2.getFreeCoinsBT = Host.Add<Button>("FreeCoins", t).gameObject;
        Bg2.buyCoinsBT = Host.Add<Button>("BuyCoins", t).gameObject;
        Bg2.sizeScroll = Host.Add<SizeScroll>("Scroll", t);
        Host.Add<Button>("Close", t).onClick.AddListener(() => Bg2.CloseButton(false));
        // The item popup waits hidden at y = 11; the item command moves it to the origin.
        t.position = new Vector3(0f, 11f, 0f);
        Bg2.gameObject.SetActive(false);

        // The init callback creates Badge and Circle before NotifyRwd's Awake runs.
        Reward = Host.Add<NotifyRwd>("Reward", canvas, init: r =>
        {
            r.notifyObj = Host.Make("Badge", r.transform);
            r.circle = Host.Make("Circle", r.transform);
        });

        var list = Host.Make("List", canvas).GetComponent<RectTransform>();
        Host.Make("CellTemp", list).GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 40f);
        Mould = new CellMould(list, 5f);
        // The template stays hidden; the "cell add" command instantiates copies of it into the
        // list.
        Mould.cellTemp.SetActive(false);

        var field = Host.Add<InputField>("Password", canvas);
        field.contentType = InputField.ContentType.Password;
        Host.Add<Button>("OnShowPSW", field.transform);
        // The show button starts visible and the hide button hidden, matching the field's starting
        // Password type.
        Host.Add<Button>("OnHidePSW", field.transform).gameObject.SetActive(false);
        PasswordField = field;
        new PasswordShower(field);

        // The Image is added first, then the spinner on the same object.
        Spinner = Host.Make("Spinner", canvas).AddComponent<Image>().gameObject.AddComponent<ImageSpiner>();

        Host.Commands["coins N"] = a => PlayerPrefs.SetInt("coins", int.Parse(a[0]));
        Host.Commands["item PRICE"] = a =>
        {
            // The popup opens over a dark panel, in place, with the price of the item chosen.
            panel.SetActive(true);
            Bg2.gameObject.SetActive(true);
            t.position = Vector3.zero;
            // A non-numeric price throws here, after the popup is already open.
            Bg2.SetPriceItem(int.Parse(a[0]));
        };
        Host.Commands["startpopup on|off"] = a =>
        {
            // The start popup waits aside while the item popup is open.
            start.SetActive(a[0] == "on");
            // The popup is moved to x = -11 whether it is turned on or off.
            start.transform.position = new Vector3(-11f, 0f, 0f);
        };
        Host.Commands["panel NAME"] = a => Panels.OnClickButton(a[0]);
        Host.Commands["playdate HOURS|none"] = a =>
        {
            if (a[0] == "none") PlayerPrefs.DeleteKey("PlayDate");
            else PlayerPrefs.SetString("PlayDate", Convert.ToString(DateTime.Now.AddHours(-double.Parse(a[0], CultureInfo.InvariantCulture))));
        };
        Host.Commands["music home|map|game|win|lose|on|off"] = a =>
        {
            var m = MusicController.music;
            switch (a[0])
            {
                case "home": m.PlayOnHome(); break;
                case "map": m.PlayOnMap(); break;
                case "game": m.PlayOnGamePlay(); break;
                case "win": m.PlayWin(); break;
                case "lose": m.PlayLose(); break;
                case "on": m.MusicOn(); break;
                case "off": m.MusicOff(); break;
                // Host.Execute catches this and prints the usage as an error.
                default: throw new ArgumentException("music home|map|game|win|lose|on|off");
            }
        };
        Host.Commands["cell add|I on|off"] = a =>
        {
            if (a[0] == "add") Mould.cells.Add(new BaseCell(UnityEngine.Object.Instantiate(Mould.cellTemp, Mould.content).transform));
            else Mould.cells[int.Parse(a[0])].activeSelf = a[1] == "on";
        };
        Host.Looks.Add(Look);
    }

    static string On(GameObject g) { return g.activeSelf ? "on" : "off"; }

    static string Look()
    {
        var b = Bg2.gameObject;
        var src = MusicController.music.audioSource;
        // Positions print with at most two decimals; the spinner's angle is folded into 0 to 360,
        // so -30 prints as 330.
        return "item popup " + On(b) + " y=" + b.transform.position.y.ToString("0.##", CultureInfo.InvariantCulture)
            + ", buy " + On(Bg2.buyButton) + ", buy coins " + On(Bg2.buyCoinsBT) + ", panel " + On(Bg2.panel)
            + "\nstart popup " + On(Bg2.StartPopup) + " x=" + Bg2.StartPopup.transform.position.x.ToString("0.##", CultureInfo.InvariantCulture)
            + ", saved panel " + Panels.savedName + "\nreward badge " + On(Reward.notifyObj)
            + "\nmusic " + (src.clip ? src.clip.name : "-") + (src.isPlaying ? " playing" : " stopped") + (src.mute ? " muted" : "")
            + "\ncells " + string.Join(" ", Mould.cells.Select(c => c.activeSelf ? "on" : "off"))
            + "\npassword " + PasswordField.contentType + ", spinner z=" + ((Spinner.transform.eulerAngles.z % 360f + 360f) % 360f).ToString("0", CultureInfo.InvariantCulture);
    }
}
