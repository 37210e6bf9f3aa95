// Deposit, card and web payment screens (jobs P2 to P5): the payment scene as the host builds it,
// real HTTP to the pay center stand-in on loopback, input as the player gives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PayCenter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Fresh;

/// <summary>
/// Each test builds the payment scene through Host.Start, drives it with text commands through
/// Host.Execute, and checks the scene objects, the console log and the requests the server
/// recorded. xUnit makes a new instance for each test and disposes it afterwards, so the console
/// capture, the callback lists and the server are not shared between tests.
/// </summary>
public class PaymentTests : IDisposable
{
    /// <summary>
    /// These are path prefixes joined with child names for GameObject.Find. Fields starts with
    /// PaymentScene.CardFields, so every field path follows whatever that constant holds.
    /// </summary>
    const string Deposit = "DepositInfoUI/No_Main/", Card = "CreditCardUI/No_Main/", Fields = PaymentScene.CardFields + "/";
    /// <summary>
    /// This is the exact text the scene prints for a failure notice. Notices counts lines that
    /// contain it, so any change to its markup makes every notice count read zero.
    /// </summary>
    const string Failed = "[Notification] <color=#00FFDFFF>Failed</color>";
    /// <summary>
    /// The real console writer is kept here so Dispose can put it back after the constructor
    /// redirects output into log.
    /// </summary>
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// These hold the ids passed to the charge success and fail callbacks, in call order. Tests
    /// compare their counts, and for success the id, which is the commodity number 7 given to the
    /// deposit command.
    /// </summary>
    readonly List<int> succ = new List<int>(), fail = new List<int>();
    /// <summary>
    /// Only Start assigns this, so it stays null in tests that never call Start, which is why
    /// Dispose uses ?.
    /// </summary>
    PayCenterServer server;

    public PaymentTests()
    {
        // This runs before the console is redirected, so anything it prints goes to the real
        // console, not to log.
        Fresh.Payment();
        // From here on, console output lands in log, which Notices scans.
        Console.SetOut(log);
    }

    public void Dispose()
    {
        // Output is restored first, so later tests do not write into this instance's log.
        Console.SetOut(console);
        server?.Dispose();
    }

    /// <summary>
    /// The scene is built from command-line style arguments: the platform comes first, and extra
    /// options such as --game-server are appended after it. For example, Start("Android") passes
    /// --scene payment --platform Android.
    /// </summary>
    void Start(string platform = "WindowsEditor", params string[] options)
    {
        Host.Start(new[] { "--scene", "payment", "--platform", platform }.Concat(options).ToArray());
        server = PayCenterHost.Server;
        // The handlers are added after Host.Start, so callbacks raised during start-up are not
        // recorded.
        FunctionDefine.Instance.chargeSuccessCallBackParams1 += c => succ.Add(c.id);
        FunctionDefine.Instance.chargeFailCallBackParams1 += c => fail.Add(c.id);
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so this is true only when the object both
    /// exists and is active.
    /// </summary>
    static bool Active(string path) { return GameObject.Find(path) != null; }
    /// <summary>
    /// This returns the reply text of the command, which tests check for messages such as " is not
    /// clickable".
    /// </summary>
    static string Do(string line) { return Host.Execute(line); }
    /// <summary>
    /// The requests come back in arrival order, which is why index 1 is read as the second query.
    /// </summary>
    Received[] Sent(string api) { return server.Requests(api); }
    /// <summary>
    /// The log is split on \n, so a line holding the notice counts once. For example, one notice
    /// line among other output gives 1.
    /// </summary>
    int Notices { get { return log.ToString().Split('\n').Count(l => l.Contains(Failed)); } }

    /// <summary>
    /// This always sends a space and then the text. Clearing a field is done instead with a bare
    /// type command that has no text after the path.
    /// </summary>
    void Type(string field, string text) { Do("type " + Fields + field + "/InputField " + text); }

    /// <summary>
    /// All six card fields get values the checks accept. Leaving out email keeps Confirm disabled,
    /// which the first P3 test relies on. The number is typed with spaces but sent as sixteen
    /// digits.
    /// </summary>
    void FillCard(string date = "08/27", bool email = true)
    {
        Type("InputField_Number", "4111 1111 1111 1111");
        Type("InputField_Date", date);
        Type("InputField_CVC", "123");
        Type("InputField_First", "Ann");
        Type("InputField_Last", "Lee");
        if (email) Type("InputField_Email", "ann@mail.example");
    }

    /// <summary>
    /// This reads the button's interactable flag instead of clicking, because a click on a disabled
    /// button only returns a message.
    /// </summary>
    bool ConfirmEnabled { get { return GameObject.Find(Card + "OnConfirm").GetComponent<Button>().interactable; } }

    /// <summary>Deposit screen for commodity 7 ($4.99), then the card form filled in.</summary>
    void OpenCard(string date = "08/27", bool email = true)
    {
        // Commodity 7 comes back as the id in the success callback.
        Do("deposit 7 4.99");
        Do("click " + Deposit + "Info/Channels/credit_card");
        FillCard(date, email);
    }

    /// <summary>Deposit screen for commodity 7 ($4.99), then PayPal.</summary>
    static void Paypal()
    {
        Do("deposit 7 4.99");
        Do("click " + Deposit + "Info/Channels/paypal");
    }

    [Fact]
    public void P2_PaypalThroughThePayCenterOpensThePayPageAndCommitQueriesTheOrder()
    {
        Start();
        Do("deposit 7 4.99");
        Assert.Equal("$4.99", GameObject.Find(Deposit + "Info/Amount/Value").GetComponent<Text>().text);
        Do("click " + Deposit + "Info/Channels/paypal");
        // The launch request does not finish at once, so the test waits with Until before reading
        // what the server received.
        Assert.True(Until(() => Active("UniWebViewCanvas/Editor")));
        var launch = Sent("pay/paypal").Single().Params;
        Assert.Equal("4.99", launch["amount"]);
        Assert.Equal("USD", launch["currency"]);
        // The Editor canvas shows the order id the game sent as app_order_id, while the opened
        // page uses the server's own order number, LastOrder.
        Assert.Equal(launch["app_order_id"], GameObject.Find("UniWebViewCanvas/Editor/order_id").GetComponent<InputField>().text);
        Assert.Equal(server.BaseUrl + "/page/" + server.LastOrder, Application.openedUrls.Last());
        Assert.False(Active("UniWebViewCanvas/MobilePlatform"));

        // The order was never marked paid, so the query after Commit ends in the fail callback,
        // one notice, the canvas closing, and the deposit screen staying open.
        Do("click UniWebViewCanvas/Editor/Commit");
        Assert.True(Until(() => fail.Count == 1));
        var query = Sent("pay/query").Single().Params;
        Assert.Equal(server.LastOrder, query["order_no"]);
        Assert.Equal("1", query["pay_status"]);
        Assert.Equal(1, Notices);
        Assert.Empty(succ);
        Assert.False(Active("UniWebViewCanvas"));
        Assert.True(Active("DepositInfoUI"));
    }

    [Fact]
    public void P2_StepCompleteQueriesTheOrderAtOnce()
    {
        Start();
        // With the complete step, the launch queries the order right away: no page opens, and the
        // query has no pay_status, unlike the query sent on Commit.
        server.SetNextStep("complete");
        Paypal();
        Assert.True(Until(() => fail.Count == 1));
        Assert.Equal(server.LastOrder, Sent("pay/query").Single().Params["order_no"]);
        Assert.False(Sent("pay/query").Single().Params.ContainsKey("pay_status"));
        Assert.Empty(Application.openedUrls);
        Assert.False(Active("UniWebViewCanvas"));
    }

    [Fact]
    public void P2_PaypalThroughTheGameServerOpensThePayPageAndCommitsTheWebview()
    {
        // With --game-server, the paypal charge goes through charge/create/ and the webview commit
        // rather than the pay/ APIs.
        Start("WindowsEditor", "--game-server");
        Paypal();
        Assert.True(Until(() => Active("UniWebViewCanvas/Editor")));
        var create = Sent("charge/create/").Single().Params;
        Assert.Equal("paypal", create["name"]);
        Assert.Equal("7", create["charge_id"]);
        Assert.Equal(server.LastOrder, GameObject.Find("UniWebViewCanvas/Editor/order_id").GetComponent<InputField>().text);

        // The order is marked paid, and the typed end address must end with /done/ and the order
        // id, because the commit sends it as end_url.
        server.MarkPaid(server.LastOrder);
        Do("type UniWebViewCanvas/Editor/end_url " + server.BaseUrl + "/done/" + server.LastOrder);
        Do("click UniWebViewCanvas/Editor/Commit");
        Assert.True(Until(() => succ.Count == 1));
        var commit = Sent("charge/webview/commit").Single().Params;
        Assert.Equal(server.LastOrder, commit["order_id"]);
        Assert.EndsWith("/done/" + server.LastOrder, commit["end_url"]);
        Assert.Empty(fail);
        Assert.False(Active("UniWebViewCanvas"));
    }

    [Fact]
    public void P2_RiskWindowRefusesThePaypalChargeOfTheGameServer()
    {
        Start("WindowsEditor", "--game-server");
        // With the risk window open, charge/create/ is still sent once but is refused, so only a
        // notice shows and no page opens.
        server.OpenRiskWindow(600);
        Paypal();
        Assert.True(Until(() => Notices == 1));
        Assert.Single(Sent("charge/create/"));
        Assert.False(Active("UniWebViewCanvas"));
        Assert.Empty(Application.openedUrls);
        Assert.True(Active("DepositInfoUI"));
    }

    [Fact]
    public void P2_CreditCardOpensTheCardFormAndContactUsMailsTheIds()
    {
        Start();
        Do("deposit 7 4.99");
        Do("click " + Deposit + "Contact/Button");
        // The mailto address is percent-encoded. Unescaping it lets the subject and body, which
        // hold the user id, version and device model, be compared as plain text.
        string mail = Uri.UnescapeDataString(Application.openedUrls.Single());
        Assert.StartsWith("mailto:support@mail.example?subject=Contact us&body=ID:" + FunctionDefine.Instance.userId + "\nVersion:1.0\nModel:" + SystemInfo.deviceModel + "\n", mail);

        Do("click " + Deposit + "Info/Channels/credit_card");
        Assert.True(Active("CreditCardUI"));
        Assert.False(Active("DepositInfoUI"));
        // Closing the card form brings the deposit screen back with its amount unchanged.
        Do("click " + Card + "_OnClose_");
        Assert.False(Active("CreditCardUI"));
        Assert.Equal("$4.99", GameObject.Find(Deposit + "Info/Amount/Value").GetComponent<Text>().text);
    }

    [Fact]
    public void P3_CardFormEnablesConfirmOnSixGoodFieldsShowsCvcHelpAndLaunches()
    {
        Start();
        OpenCard(email: false);
        Assert.False(ConfirmEnabled);
        // A click on a disabled button is not performed, and Host replies with a message instead.
        Assert.Contains(" is not clickable", Do("click " + Card + "OnConfirm"));
        Type("InputField_Email", "ann@mail.example");
        Assert.True(ConfirmEnabled);

        // The CVC help shows two objects, a floating hint and a full-form click catcher. Both go
        // away after a three-second wait or on a click of the catcher.
        Do("click " + Fields + "InputField_CVC/Title/HelpBtn");
        Assert.True(Active(Fields + "InputField_CVC/FloatCVC") && Active("CreditCardUI/ClickCVC"));
        Do("wait 3");
        Assert.False(Active(Fields + "InputField_CVC/FloatCVC") || Active("CreditCardUI/ClickCVC"));
        Do("click " + Fields + "InputField_CVC/Title/HelpBtn");
        Do("click CreditCardUI/ClickCVC");
        Assert.False(Active(Fields + "InputField_CVC/FloatCVC") || Active("CreditCardUI/ClickCVC"));

        Do("click " + Card + "OnConfirm");
        Assert.True(Until(() => Active("UniWebViewCanvas/Editor")));
        var p = Sent("pay/credit_card").Single().Params;
        // The tuple compares all six sent values at once. The card number arrives without spaces,
        // and the amount arrives as a string.
        Assert.Equal(("4111111111111111", "123", "Ann", "Lee", "ann@mail.example", "4.99"), (p["card_number"], p["cvc"], p["first_name"], p["last_name"], p["email"], p["amount"]));
        // The card form stays open behind the web view canvas.
        Assert.True(Active("CreditCardUI"));
    }

    [Fact]
    public void P3_EachStepOfTheCardLaunchIsFollowed()
    {
        Start();
        // Each SetNextStep decides how the next launch ends. wait_form fails with no query,
        // complete fails after one query, and browser opens the page externally and waits for the
        // app to come back.
        server.SetNextStep("wait_form");
        OpenCard();
        Do("click " + Card + "OnConfirm");
        Assert.True(Until(() => fail.Count == 1));
        Assert.Equal(1, Notices);
        Assert.Empty(Sent("pay/query"));

        server.SetNextStep("complete");
        Do("click " + Card + "OnConfirm");
        Assert.True(Until(() => fail.Count == 2));
        Assert.Equal(server.LastOrder, Sent("pay/query").Single().Params["order_no"]);

        server.SetNextStep("browser");
        Do("click " + Card + "OnConfirm");
        Assert.True(Until(() => Application.openedUrls.Count == 1));
        Assert.Equal(server.BaseUrl + "/page/" + server.LastOrder, Application.openedUrls[0]);
        server.MarkPaid(server.LastOrder);
        // While paused, no query is sent even though the order is paid; the query comes only on
        // resume.
        Do("pause");
        Do("wait 1");
        Assert.Single(Sent("pay/query"));
        Do("resume");
        Assert.True(Until(() => succ.Count == 1));
        Assert.Equal(server.LastOrder, Sent("pay/query")[1].Params["order_no"]);
        Assert.False(Active("CreditCardUI"));
        Assert.False(Active("DepositInfoUI"));
        // A second pause and resume after success sends no further query, so the resume check
        // stops once the order is confirmed.
        Do("pause");
        Do("resume");
        Do("wait 1");
        Assert.Equal(2, Sent("pay/query").Length);
    }

    [Fact]
    public void P4_DeviceWebViewInjectsScriptsAndPollsForTheCompletionAddress()
    {
        // On Android the page loads in a UniWebView, not in the editor canvas or the system
        // browser.
        Start("Android");
        OpenCard();
        Do("click " + Card + "OnConfirm");
        Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<UniWebView>() != null));
        var view = UnityEngine.Object.FindObjectOfType<UniWebView>();
        string page = server.BaseUrl + "/page/" + server.LastOrder;
        Assert.Equal(page, view.Url);
        Assert.Empty(Application.openedUrls);
        Assert.False(Active("UniWebViewCanvas/Editor"));
        Assert.False(Active(PaymentScene.Toolbar + "/Go"));
        // After the page finishes loading, one script defining all() is added, and a timeout calls
        // it after 1000 ms. It submits the first form on the page if there is one.
        Assert.True(Until(() => view.EvaluatedScripts.Count > 0));
        Assert.Equal("function all(){document.forms[0]&&document.forms[0].submit();}", view.Scripts.Single());
        Assert.Equal("setTimeout(all,1000);", view.EvaluatedScripts.Single());
        var desc = GameObject.Find("UniWebViewCanvas").transform.Find("MobilePlatform/Toolbar/DescScrollView/Viewport/Content");
        Assert.Equal("UniWebViewCanvas PageFinished: " + page, desc.GetComponent<Text>().text);
        // Waiting sends no query while the address holds no completion sub string.
        Do("wait 3");
        Assert.Empty(Sent("pay/query"));

        server.MarkPaid(server.LastOrder);
        // Navigating to the done address triggers success. Three more seconds still leave exactly
        // one query, with pay_status 1.
        Do("go " + server.BaseUrl + "/done/" + server.LastOrder);
        Assert.True(Until(() => succ.Count == 1));
        Do("wait 3");                              // the poll confirms once
        Assert.Equal("1", Sent("pay/query").Single().Params["pay_status"]);
        Assert.False(Active("CreditCardUI"));
        Assert.False(Active("UniWebViewCanvas"));
        Assert.Null(UnityEngine.Object.FindObjectOfType<UniWebView>());
    }

    [Theory]
    [InlineData("paypal", "Close")]
    [InlineData("credit_card", "Commit")]
    public void P5_PaidOrderRaisesSuccessAndClosesItsScreen(string channel, string button)
    {
        Start();
        if (channel == "paypal") Paypal();
        else
        {
            OpenCard();
            Do("click " + Card + "OnConfirm");
        }
        Assert.True(Until(() => Active("UniWebViewCanvas")));
        server.MarkPaid(server.LastOrder);
        Do("click UniWebViewCanvas/Editor/" + button);
        Assert.True(Until(() => succ.Count == 1));
        Assert.Equal(7, succ[0]);
        Assert.Empty(fail);
        Assert.Equal(0, Notices);
        Assert.False(Active("DepositInfoUI") || Active("CreditCardUI") || Active("UniWebViewCanvas"));
    }

    [Fact]
    public void P5_RefusedQueryShowsFailedAndClosesTheCanvas()
    {
        Start();
        Paypal();
        Assert.True(Until(() => Active("UniWebViewCanvas")));
        server.MarkPaid(server.LastOrder);
        // The query fails with code 3005 even though the order is paid, so failure wins: one fail
        // callback, one notice, and the deposit screen back.
        server.Fail("pay/query", 3005);
        Do("click UniWebViewCanvas/Editor/Commit");
        Assert.True(Until(() => fail.Count == 1));
        Assert.Empty(succ);
        Assert.Equal(1, Notices);
        Assert.True(Active("DepositInfoUI"));
    }

    [Theory]
    [InlineData("InputField_Number", "4111 1111 1111 1111", true)]
    [InlineData("InputField_Number", "4111 1111 1111 1112", false)]
    [InlineData("InputField_Number", "4111 1111 111a 1111", false)]
    [InlineData("InputField_Number", "0000 0000", false)]
    [InlineData("InputField_Date", "12/2030", true)]
    [InlineData("InputField_Date", "13/27", false)]
    [InlineData("InputField_Date", "08/027", false)]
    [InlineData("InputField_CVC", "1234", true)]
    [InlineData("InputField_CVC", "12", false)]
    [InlineData("InputField_First", "Mary-Jane", true)]
    [InlineData("InputField_First", "4nn", false)]
    [InlineData("InputField_Last", "L3e", false)]
    [InlineData("InputField_Email", "ann@mail.example", true)]
    [InlineData("InputField_Email", "ann@mail", false)]
    public void P3_FieldChecksGateConfirmAndShowTheirNotice(string field, string value, bool ok)
    {
        Start();
        OpenCard();
        Type(field, value);
        Assert.Equal(ok, ConfirmEnabled);
        Assert.Equal(!ok, Active(Fields + field + "/Notice"));
        if (!ok) Assert.StartsWith("Invalid ", GameObject.Find(Fields + field + "/Notice").GetComponent<Text>().text);
        // Clearing the field hides its notice, but Confirm stays off because an empty field does
        // not pass its check.
        Do("type " + Fields + field + "/InputField");
        Assert.False(Active(Fields + field + "/Notice"));
        Assert.False(ConfirmEnabled);
    }

    [Theory]
    [InlineData("08/27", "2027")]
    [InlineData("08/2031", "2031")]
    public void P3_DateSplitsIntoMonthAndFullYear(string date, string year)
    {
        Start();
        // With wait_form the launch goes no further, so only the credit_card request matters here.
        server.SetNextStep("wait_form");
        OpenCard(date);
        Do("click " + Card + "OnConfirm");
        Assert.True(Until(() => Sent("pay/credit_card").Length == 1));
        Assert.Equal((year, "08"), (Sent("pay/credit_card")[0].Params["year"], Sent("pay/credit_card")[0].Params["month"]));
    }

    [Theory]
    [InlineData("http://pay.example/done/PC1", true)]
    [InlineData("http://pay.example/page/PC1", false)]
    [InlineData(null, false)]
    public void P4_CompletionIsAnAddressHoldingASubString(string url, bool done)
    {
        // CheckChargeEnd is true only when the address contains one of the sub_string entries. A
        // null address, or params with no entries, give false.
        var p = new UniWebViewCanvas.UniWebViewParams { sub_string = new[] { "/finish", "/done/" } };
        Assert.Equal(done, p.CheckChargeEnd(url));
        Assert.False(new UniWebViewCanvas.UniWebViewParams().CheckChargeEnd(url));
    }
}
