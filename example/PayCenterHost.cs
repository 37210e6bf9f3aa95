// Starts the pay center stand-in (stubs/PayCenter) and builds the payment layer's scene objects:
// FunctionDefine (payCenterUrl pointing at the stand-in on 127.0.0.1, its keys the stand-in's),
// BestHTTPManager, and WaittingUI with its CellTemp/Content/Text children.
// Use after Engine.Reset (Host.Start does it): `var server = PayCenterHost.Build(isPayCenter);`
// Start runs on the next frame. Test-only calls on the returned server: MarkPaid(order),
// SetNextStep("complete"|"browser"|"wait_form"), OpenRiskWindow(seconds), Fail(api, code, times),
// Requests(api), LastOrder. Input commands: `step STEP` (the next launch's step), `risk SECONDS`
// (charge/create refused for that long). No command marks an order paid: every order stays unpaid.
using NetWork;
using PayCenter;
using UnityEngine.UI;

public static class PayCenterHost
{
    public const string AppKey = "demo-app-key", AppSecret = "demo-app-secret", AuthKey = "demo-auth-key", EncryptKey = "demo-message-key";
    public static PayCenterServer Server;

    public static PayCenterServer Build(bool isPayCenter = true)
    {
        Server?.Dispose();
        Server = new PayCenterServer(AppKey, AppSecret, AuthKey, EncryptKey);

        var define = Host.Add<FunctionDefine>("FunctionDefine");
        define.payCenterUrl = Server.BaseUrl;
        define.payCenterAppKey = AppKey;
        define.payCenterAppSecret = AppSecret;
        define.authKey = AuthKey;
        define.messageEncryptKey = EncryptKey;
        define.isPayCenter = isPayCenter;
        define.serverEmail = "support@mail.example";
        Host.Add<BestHTTPManager>("BestHTTPManager");

        var wait = Host.Make("WaittingUI", null, true);
        var cell = Host.Make("CellTemp", wait.transform);
        Host.Add<Text>("Text", Host.Make("Content", cell.transform).transform);
        wait.AddComponent<WaittingUI>();

        Host.Commands["step webview|complete|browser|wait_form"] = a => Server.SetNextStep(a[0]);
        Host.Commands["risk SECONDS"] = a => Server.OpenRiskWindow(int.Parse(a[0]));
        return Server;
    }
}
