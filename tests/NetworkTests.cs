// HTTP layer, requests and the pay center (jobs P1, P6, P7, P9, M4's WaittingUI): real HTTP to the
// pay center stand-in on loopback, frames run by the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using NetWork;
using NetWorkPayC;
using PayCenter;
using UnityEngine;
using Xunit;
using static Fresh;

/// <summary>
/// Each test builds its own pay-center server over loopback, and Dispose shuts it down afterwards.
/// </summary>
public class NetworkTests : IDisposable
{
    readonly PayCenterServer server;

    public NetworkTests()
    {
        // Clears the payment singletons and BestHTTPManager's in-flight API set, so a request left
        // over from an earlier test cannot block the same API here.
        Fresh.Payment();
        server = PayCenterHost.Build();
        Engine.Frame();
    }

    public void Dispose() { server.Dispose(); }


    /// <summary>Sends with the overlay key "net" and runs frames until its reply is handled.</summary>
    static List<Response> Send(HttpRequest req, bool get = false)
    {
        // Collects every callback, because the retry cases expect more than one.
        var got = new List<Response>();
        req.OnResult = r => got.Add(r);
        req.waitName = "net";
        if (get) req.Get(); else req.Post();
        // The "net" overlay opens on send and closes once the reply is handled, so its closing
        // ends the frame loop. Until returns false if its limit is reached first.
        Assert.True(WaittingUI.Instance.HasOpenedUI());
        Assert.True(Until(() => !WaittingUI.Instance.HasOpenedUI()));
        return got;
    }

    string payCText;

    void ReplyPayC(string text) { payCText = text; }

    /// <summary>Sends a request made with ReplyPayC as its callback and runs frames until it replies.</summary>
    string SendPayC(PayCenterRequest req, bool get = false)
    {
        // Cleared so that a reply from an earlier call cannot satisfy the wait.
        payCText = null;
        if (get) req.Get(); else req.Post();
        Assert.True(Until(() => payCText != null));
        return payCText;
    }

    class ZipChannelRequest : ChargeChannelRequest
    {
        /// <summary>
        /// Turns on gzip from the constructor. The server then sees gz_compress=1, and the reply is
        /// unzipped before parsing.
        /// </summary>
        public ZipChannelRequest() : base(null) { UseGZipCompress(); }
    }

    class SecretTokenRequest : KYCTokenRequest
    {
        /// <summary>
        /// Asks for an encrypted body. The body is encrypted only if
        /// FunctionDefine.isOpenMessageEncrypt is also on.
        /// </summary>
        public SecretTokenRequest() : base("L1", null) { UseEncrypt(); }
    }

    [Fact]
    public void P1_FunctionDefineStampsTimeKeepsUserIdAndRaisesChargeEvents()
    {
        var define = FunctionDefine.Instance;
        // The engine reports the phone-state permission as granted.
        Assert.True(UnityEngine.Android.Permission.HasUserAuthorizedPermission("android.permission.READ_PHONE_STATE"));
        // Server time starts within 2 s of the wall clock. After 10 s of engine time it reads 8 to
        // 12 s ahead, so it follows engine time.
        Assert.InRange(ServerTimeTool.ServerTimeSpanSecondsInt32 - DateTimeOffset.Now.ToUnixTimeSeconds(), -2, 2);
        Engine.Run(10);
        Assert.InRange(ServerTimeTool.ServerTimeSpanSecondsInt32 - DateTimeOffset.Now.ToUnixTimeSeconds(), 8, 12);
        int id = define.userId;
        // The user id is drawn in 10000..49999, saved under the PlayerPrefs key and read back the
        // same by HelperFuncs.
        Assert.InRange(id, 10000, 49999);
        Assert.Equal(id, PlayerPrefs.GetInt("MonsterBusters_UserId"));
        Assert.Equal(id, HelperFuncs.GetUserId());

        // A new FunctionDefine, made after the old one is destroyed, takes the instance and keeps
        // the stored id rather than drawing another.
        UnityEngine.Object.Destroy(define.gameObject);
        Engine.Frame();
        var again = Host.Add<FunctionDefine>("FunctionDefine");
        Assert.Same(again, FunctionDefine.Instance);
        Assert.Equal(id, again.userId);

        var item = new ChargeMallResponse.Commodity() { id = 7, amount = 4.99 };
        var events = new List<string>();
        again.chargeSuccessCallBackParams1 += c => events.Add("succ " + c.id);
        again.chargeFailCallBackParams1 += c => events.Add("fail " + c.id);
        // Each event passes the commodity and fires in call order.
        again.OnChargeSucc(item);
        again.OnChargeFailed(item, 404, "no");
        Assert.Equal(new[] { "succ 7", "fail 7" }, events);
    }

    [Fact]
    public void M4_WaittingUIShowsOneOverlayPerKey()
    {
        var ui = WaittingUI.Instance;
        Assert.False(ui.HasOpenedUI());
        // Key "a" activates a child named Waitting_WaittingUI under the UI, showing the given
        // text.
        ui.Show("a", null, "Loading");
        var cell = ui.transform.Find("Waitting_WaittingUI");
        Assert.True(cell.gameObject.activeSelf);
        Assert.Equal("Loading", cell.Find("Content/Text").GetComponent<UnityEngine.UI.Text>().text);
        var parent = Host.Make("Panel").transform;
        // Showing over a transform puts an overlay named after it, keyed by its name, under that
        // parent, with its text hidden.
        ui.Show(parent);
        Assert.False(parent.Find("Waitting_Panel/Content/Text").gameObject.activeSelf);
        ui.Hide("a");
        Assert.False(cell.gameObject.activeSelf);
        // HasOpenedUI stays true while any key is still open.
        Assert.True(ui.HasOpenedUI());
        ui.Hide("Panel");
        Assert.False(ui.HasOpenedUI());
        ui.Show("a");
        Assert.True(cell.gameObject.activeSelf);
        // Reshowing "a" reactivates its existing cell, and the total child count confirms no extra
        // object was made.
        Assert.Equal(3, ui.transform.childCount + parent.childCount);

        UnityEngine.Object.DestroyImmediate(parent.gameObject);   // its overlay goes with it
        var panel = Host.Make("Panel").transform;
        // A new parent with the same name gets an overlay that is active.
        ui.Show(panel);
        Assert.True(panel.Find("Waitting_Panel").gameObject.activeInHierarchy);
        ui.Hide("a");
        ui.Hide("Panel");
        Assert.False(ui.HasOpenedUI());
    }

    [Fact]
    public void P6_SignatureIsOverSortedParamsAndAWrongKeyIsASignError()
    {
        // A parameter whose name sorts first checks that the signature covers the sorted keys.
        var req = new KYCCompleteRequest("L2", 3, null);
        req.AddParam("a_first", "x");
        Assert.Equal(0, Send(req)[0].code);
        Assert.True(server.Requests("kyc/submit")[0].SignOk);
        // With a different authKey the server's check fails, and the C1099 reply still reaches the
        // callback exactly once.
        FunctionDefine.Instance.authKey = "other";
        var resp = Assert.Single(Send(new KYCCompleteRequest("L2", 3, null)));
        Assert.Equal(ERROR_CODE.C1099, resp.code);
        Assert.False(server.Requests("kyc/submit")[1].SignOk);

        var form = new KYCCompleteRequest("L2", 3, null);
        // GenWWWForm accepts a long above int.MaxValue (3,000,000,000 > 2,147,483,647).
        form.AddParam("user_id", 3000000000L);               // past the int range
        Assert.NotNull(form.GenWWWForm());
    }

    [Fact]
    public void P6_GetQueryKeepsAmpersandsInValues()
    {
        // An order is created first, so the commit carries a real order id.
        string order = ((ChargeCreateResponse)Send(new ChargeCreateRequest("", "paypal", 3, null))[0]).data.order_id;
        // Sent as GET with values containing "?", "&", "=" and a space, which the server must
        // still receive whole.
        var resp = (ChargeWebviewCommitResponse)Send(new ChargeWebviewCommitRequest(order, "https://shop.example/end?a=1&b=2", "x=y z", null), true)[0];
        var rec = server.Requests("charge/webview/commit")[0];
        Assert.Equal("GET", rec.Method);
        Assert.True(rec.SignOk);
        Assert.Equal("https://shop.example/end?a=1&b=2", rec.Params["end_url"]);
        Assert.Equal("x=y z", rec.Params["url_params"]);
        Assert.Equal(order, resp.data.order_id);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void P6_EncryptedBodyOnlyWhenBothSwitchesAreOn(bool globalSwitch)
    {
        // The request always asks for encryption, so the body's encryption follows the global
        // switch alone. Signature and parameters check out either way.
        FunctionDefine.Instance.isOpenMessageEncrypt = globalSwitch;
        var resp = Assert.Single(Send(new SecretTokenRequest()));
        Assert.IsType<KYCTokenResponse>(resp);
        Assert.Equal(0, resp.code);
        var rec = Assert.Single(server.Requests("kyc/token"));
        Assert.Equal(globalSwitch, rec.Encrypted);
        Assert.True(rec.SignOk);
        Assert.Equal("L1", rec.Params["kyc_level"]);
    }

    [Fact]
    public void P6_ZippedReplyIsUnzippedAndParsed()
    {
        var resp = Assert.Single(Send(new ZipChannelRequest()));
        Assert.IsType<ChargeChannelResponse>(resp);
        Assert.Equal(0, resp.code);
        Assert.Equal("1", server.Requests("charge/channel")[0].Params["gz_compress"]);
        Assert.Equal("{\"a\":1}", HelperFuncs.ZipDecompress(HelperFuncs.ZipCompress("{\"a\":1}")));
        // Input that is not zipped decompresses to an empty string rather than throwing.
        Assert.Equal("", HelperFuncs.ZipDecompress("not zipped"));
    }

    [Fact]
    public void P6_OneRequestPerApiAtATime()
    {
        // The second post to the same API is dropped while the first is in flight. Only the first
        // callback runs, so calls ends at 1 rather than 101, and the server sees one request. Once
        // the first finishes, a new one goes through.
        int calls = 0;
        new ChargeMallRequest(r => calls++) { waitName = "net" }.Post();
        new ChargeMallRequest(r => calls += 100) { waitName = "net" }.Post();
        Assert.True(Until(() => !WaittingUI.Instance.HasOpenedUI()));
        Engine.Run(1);
        Assert.Equal(1, calls);
        Assert.Single(server.Requests("charge/mall"));
        Assert.Single(Send(new ChargeMallRequest(null)));
        Assert.Equal(2, server.Requests("charge/mall").Length);
    }

    [Theory]
    // CallOnceWhenError: three tries, the caller hears only of the last.
    [InlineData("payment/query", 3, 3, 1, ERROR_CODE.C100002)]
    // Without it the caller hears of every failed try.
    [InlineData("kyc/reward", 3, 3, 3, ERROR_CODE.C100002)]
    // A failure then a success ends after the success.
    [InlineData("kyc/reward", 1, 2, 2, 0)]
    public void P6_Retries(string api, int failures, int tries, int callbacks, int lastCode)
    {
        // Fail makes the server answer the next n calls with status 500. With CallOnceWhenError,
        // three failures give three tries but one callback. Without it, each try calls back. One
        // failure then a success stops at two tries.
        if (failures > 0) server.Fail(api, 500, failures);
        var got = Send(api == "payment/query" ? new QueryOrderPayCRequest("A1", null) : new KYCOptionalGetRewardRequest("L1", null));
        Assert.Equal(tries, server.Requests(api).Length);
        Assert.Equal(callbacks, got.Count);
        Assert.Equal(lastCode, got.Last().code);
    }

    [Theory]
    [InlineData("charge/mall", 1100, false)]
    [InlineData("charge/mall", 1119, false)]
    [InlineData("charge/mall", 1128, false)]
    [InlineData("charge/mall", 1129, false)]
    [InlineData("charge/mall", 1130, false)]
    [InlineData("charge/mall", 1200, false)]
    [InlineData("charge/mall", 1204, false)]
    [InlineData("charge/mall", 1000, true)]
    [InlineData("charge/mall", 20001, true)]
    [InlineData("client/report", 0, false)]
    public void P6_ErrorCodesThatSkipTheCallback(string api, int code, bool called)
    {
        // The listed codes from 1100 to 1204 are absorbed without reaching the callback, while
        // 1000 and 20001 reach it. A successful client/report gives no callback either.
        if (code != 0) server.Fail(api, code);
        var got = Send(new ChargeMallRequest(null) { api = api });
        Assert.Single(server.Requests(api));
        Assert.Equal(called, got.Count == 1);
        if (called) Assert.Equal(code, got[0].code);
    }

    [Fact]
    public void P7_RequestsCarryApiAndParamsAndComeBackAsTheirClasses()
    {
        // Each case gives the request, its expected response class and one name=value parameter to
        // find on the server.
        var cases = new (HttpRequest req, Type type, string param)[]
        {
            (new KYCTokenRequest("L1", null), typeof(KYCTokenResponse), "kyc_level=L1"),
            (new KYCStatusRequest("L1", null), typeof(KYCStatusResponse), "kyc_level=L1"),
            (new KYCOptionalInfoRequest("L1", null), typeof(KYCOptionalInfoResponse), "kyc_level=L1"),
            (new KYCOptionalGetRewardRequest("L1", null), typeof(KYCOptionalGetRewardResponse), "kyc_level=L1"),
            (new KYCCompleteRequest("L1", 2, null), typeof(KYCCompleteResponse), "kyc_type=2"),
            (new ChargeChannelRequest(null), typeof(ChargeChannelResponse), null),
            (new ChargeMallRequest(null), typeof(ChargeMallResponse), null),
            (new ChargeCreateRequest("", "paypal", 5, null), typeof(ChargeCreateResponse), "name=paypal"),
            (new ChargeWebviewCommitRequest("paypal_1", "e", "", null), typeof(ChargeWebviewCommitResponse), "order_id=paypal_1"),
            (new ChargeCreateCreditRequest(null), typeof(ChargeCreateCreditResponse), null),
            (new ChargeRecommendChannelRequest(null), typeof(ChargeRecommendChannelResponse), null),
            (new ChargeFormCommitRequest(null), typeof(ChargeFormCommitResponse), null),
            (new ChargeChannelPayCRequest(null), typeof(ChargeChannelPayCResponse), null),
            (new CraeteOrderPayCRequest("paypal", 5, 1, null), typeof(CraeteOrderPayCResponse), "use_channel_recommend=1"),
            (new QueryOrderPayCRequest("A1", null), typeof(QueryOrderPayCResponse), "app_order_id=A1"),
        };
        foreach (var c in cases)
        {
            var resp = Assert.Single(Send(c.req));
            Assert.IsType(c.type, resp);
            Assert.Equal(0, resp.code);
            // Last takes the record of this call.
            var rec = server.Requests(c.req.api).Last();
            Assert.True(rec.SignOk, c.req.api);
            if (c.param != null) Assert.Equal(c.param.Split('=')[1], rec.Params[c.param.Split('=')[0]]);
        }
        // The session_id sent to payment/order is 32 characters long.
        Assert.Equal(32, server.Requests("payment/order")[0].Params["session_id"].Length);
    }

    [Fact]
    public void P7_PayCenterRequestsAreSignedAndTheirRepliesParsed()
    {
        // Pay-center replies come back as raw text, parsed with PayCenterResponse.ToObject. The
        // "DepositInfoUI" overlay is closed again by the time the reply is handled.
        var launch = new LaunchPaypalRequest(ReplyPayC) { waitName = "DepositInfoUI" };
        launch.AddParam("app_order_id", HelperFuncs.GenerateOrderId(HelperFuncs.GetUserId()));
        launch.AddParam("amount", 4.99);
        var paypal = PayCenterResponse.ToObject<LaunchPaypalResponse>(SendPayC(launch));
        Assert.False(WaittingUI.Instance.HasOpenedUI());
        Assert.False(paypal.IsFailed);
        Assert.Equal("webview", paypal.data.step);
        Assert.Equal(new[] { PayCenterServer.DoneSubString }, paypal.data.monitor.sub_string);
        var rec = server.Requests("pay/paypal")[0];
        Assert.True(rec.SignOk);
        // The request carries PayCenterHost.AppKey as app_key.
        Assert.Equal(PayCenterHost.AppKey, rec.Params["app_key"]);

        string order = paypal.data.order_no;
        // Queried by GET, the new order reports status 0.
        var query = PayCenterResponse.ToObject<QueryOrderResponse>(SendPayC(new QueryOrderRequest(order, ReplyPayC), true));
        Assert.Equal((order, 0), (query.data.order_no, query.data.status));
        Assert.Equal("GET", server.Requests("pay/query")[0].Method);

        var card = PayCenterResponse.ToObject<LaunchCreditCardResponse>(SendPayC(new LaunchCreditCardRequest(ReplyPayC)));
        // The script arrives Base64-encoded and is decoded before the check.
        Assert.StartsWith("function all()", HelperFuncs.Base64StringToString(card.data.HelperToJavaScript()[0].script));

        // A different app secret makes the server's signature check fail, and ErrorString gives
        // code and message in that format. Empty text also parses as failed.
        FunctionDefine.Instance.payCenterAppSecret = "other";
        var bad = PayCenterResponse.ToObject<QueryOrderResponse>(SendPayC(new QueryOrderRequest(order, ReplyPayC), true));
        Assert.True(bad.IsFailed);
        Assert.Equal("error_code=1099 error_msg=sign error", bad.ErrorString());
        Assert.True(PayCenterResponse.ToObject<QueryOrderResponse>("").IsFailed);
    }

    [Fact]
    public void P9_PayCenterCallTestPostsTheSampleCardLaunch()
    {
        // Test posts without blocking, so frames run until the server has recorded the card
        // launch. The extra second lets the reply be handled.
        PayCenterCall.Test();
        Assert.True(Until(() => server.Requests("pay/credit_card").Length == 1));
        var rec = server.Requests("pay/credit_card")[0];
        Assert.True(rec.SignOk);
        Assert.Equal("5123456789012346", rec.Params["card_numbe"]);
        Assert.Equal("rapyd_credit,fomo_credit_api", rec.Params["white_list"]);
        Engine.Run(1);

        var ev = new PayCenterCall.SkillzGameEvent() { event_name = "win", event_cost = 1.5 };
        Assert.Contains("\"event_name\":\"win\"", ev.ToJson);
    }

    [Fact]
    public void P9_ResponseHelpersReadTheRiskWindowFromTheServer()
    {
        // The server reports a 600 s risk window. After 601 s of engine time the server clock
        // passes its end, and IsInRisk turns false.
        server.OpenRiskWindow(600);
        var data = ((ChargeCreateResponse)Send(new ChargeCreateRequest("", "paypal", 1, null))[0]).data;
        Assert.True(data.IsRiskStep);
        Assert.True(data.IsInRisk);
        Engine.Run(601);
        Assert.False(data.IsInRisk);

        // With except_risk_control, the step is a risk step but not in risk, even though the end
        // time is 60 s ahead.
        var order = JsonHelper.ToObject<CraeteOrderPayCResponse>("{\"code\":0,\"data\":{\"step\":\"risk_control\",\"risk_charge_end_time\":" + (ServerTimeTool.ServerTimeSpanSecondsInt32 + 60) + ",\"except_risk_control\":true}}").data;
        Assert.True(order.IsRiskStep);
        Assert.False(order.IsInRisk);
        // The first call returns JSON with the platform. The second returns an empty string, so
        // the extra parameters are handed out once.
        Assert.Contains("\"platform\":\"Android\"", order.GetExtraParamJson());
        Assert.Equal("", order.GetExtraParamJson());

        // Key "1" gives cash 2.5 and "2" gives diamonds 30. A pack_id of 3.9 gives 3, and an
        // extra_recommend of 5 gives UseChannelRecommend 1.
        var item = JsonHelper.ToObject<ChargeMallResponse.Commodity>("{\"extra_items\":{\"1\":2.5,\"2\":30,\"pack_id\":3.9},\"extra_recommend\":5}");
        Assert.Equal(2.5, item.RewardCash);
        Assert.Equal(30, item.RewardDiamond);
        Assert.Equal(3, item.PackId);
        Assert.Equal(1, item.UseChannelRecommend);
    }
}
