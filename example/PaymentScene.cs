// The payment scene: the pay center stand-in with FunctionDefine, BestHTTPManager and WaittingUI
// (PayCenterHost), then DepositInfoUI, CreditCardUI and UniWebViewCanvas with the child objects
// their Awake and Start look up. The host's --platform picks the web payment: an editor platform
// opens the system browser and the manual commit panel (UniWebViewCanvas/Editor), a device platform
// (Android, IPhonePlayer) the web view. Scene option --game-server: PayPal through the game server
// (isPayCenter off). Commands: `deposit ID AMOUNT` opens the deposit screen for a commodity;
// `go URL` takes the web view to an address with its toolbar's address field and Go.
using System;
using System.Globalization;
using NetWork;
using UnityEngine;
using UnityEngine.UI;

public static class PaymentScene
{
    public const string Toolbar = "UniWebViewCanvas/MobilePlatform/Toolbar";
    public const string CardFields = "CreditCardUI/No_Main/ScrollView/Viewport/Content";
    static readonly string[] CardInputs = { "InputField_Number", "InputField_Date", "InputField_CVC", "InputField_First", "InputField_Last", "InputField_Email" };

    public static void Build(string[] args)
    {
        PayCenterHost.Build(Array.IndexOf(args, "--game-server") < 0);
        BuildDeposit();
        BuildCard();
        BuildWebView();

        Host.Commands["deposit ID AMOUNT"] = a => DepositInfoUI.Instance.Show(new ChargeMallResponse.Commodity { id = int.Parse(a[0]), amount = double.Parse(a[1], CultureInfo.InvariantCulture) });
        Host.Commands["go URL"] = a => Go(a[0]);
        Host.Looks.Add(() =>
        {
            var view = UnityEngine.Object.FindObjectOfType<UniWebView>();
            return "web view: " + (view == null ? "none" : view.Url + (view.Visible ? "" : " (hidden)"));
        });
        Host.Looks.Add(() =>
        {
            var confirm = GameObject.Find("CreditCardUI/No_Main/OnConfirm");
            return confirm == null ? "" : "card Confirm: " + (confirm.GetComponent<Button>().interactable ? "enabled" : "disabled");
        });
    }

    /// <summary>The address typed into the toolbar's field, then Go (the toolbar, hidden on a device, is shown first).</summary>
    public static void Go(string url)
    {
        if (GameObject.Find(Toolbar + "/InputField") == null) UniWebViewCanvas.Instance.SetDevp();
        GameObject.Find(Toolbar + "/InputField").GetComponent<InputField>().text = url;
        GameObject.Find(Toolbar + "/Go").GetComponent<Button>().Click();
    }

    static void BuildDeposit()
    {
        var root = Host.Make("DepositInfoUI", null, true).transform;
        Add<Text>(root, "No_Main/Info/Amount/Value");
        Buttons(root, "No_Main/Info/Channels/OnPaypal", "No_Main/Info/Channels/OnCredit", "No_Main/OnClose", "No_Main/Contact/Button");
        root.gameObject.AddComponent<DepositInfoUI>();
    }

    static void BuildCard()
    {
        var root = Host.Make("CreditCardUI", null, true).transform;
        var content = (RectTransform)Node(root, "No_Main/ScrollView/Viewport/Content");
        content.sizeDelta = new Vector2(640, 1200);
        Add<ScrollRect>(root, "No_Main/ScrollView").content = content;
        foreach (var field in CardInputs)
        {
            Add<Text>(content, field + "/Title");
            Add<InputField>(content, field + "/InputField");
            Add<Text>(content, field + "/Notice");
        }
        Add<Button>(content, "InputField_CVC/Title/HelpBtn");
        Add<Text>(content, "InputField_CVC/FloatCVC").text = "CVC: the last 3 or 4 digits on the back of the card";
        Buttons(root, "No_Main/OnConfirm", "No_Main/_OnClose_", "ClickCVC");
        root.gameObject.AddComponent<CreditCardUI>();
    }

    static void BuildWebView()
    {
        var root = Host.Make("UniWebViewCanvas", null, true).transform;
        Node(root, "MobilePlatform/WebRect");
        Node(root, "MobilePlatform/DevpWebRect");
        Add<UniWebView>(root, "MobilePlatform/UniWebView").gameObject.SetActive(false);
        Add<InputField>(root, "MobilePlatform/Toolbar/InputField");
        Add<Text>(root, "MobilePlatform/Toolbar/DescScrollView/Viewport/Content");
        Buttons(root, "MobilePlatform/Toolbar/Go", "MobilePlatform/Toolbar/Back", "MobilePlatform/Toolbar/Close");
        foreach (var field in new[] { "order_id", "end_url", "url_params", "js" }) Add<InputField>(root, "Editor/" + field);
        Buttons(root, "Editor/js/Copy", "Editor/Commit", "Editor/Close");
        root.gameObject.AddComponent<UniWebViewCanvas>();
    }

    static void Buttons(Transform root, params string[] paths)
    {
        foreach (var path in paths) Add<Button>(root, path);
    }

    /// <summary>The object at path under root, making the missing ones.</summary>
    static Transform Node(Transform root, string path)
    {
        foreach (var name in path.Split('/'))
            root = root.Find(name) ?? Host.Make(name, root).transform;
        return root;
    }

    static T Add<T>(Transform root, string path) where T : Component
    {
        return Node(root, path).gameObject.AddComponent<T>();
    }
}
