/*
 * Runs a deposit panel that shows a commodity's amount and starts payment for it. Show stores the
 * commodity and activates the object, and OnEnable then fills in the amount label. The PayPal
 * button builds a charge record and, depending on FunctionDefine.isPayCenter, either asks the
 * backend for a web payment page or runs the pay-center flow of launch, order query and status
 * check. The credit-card button hands the commodity to CreditCardUI instead. Results end in a
 * failure notification, a web view, or FunctionDefine's success or failure callbacks, and a
 * contact button opens a prefilled support email.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using NetWork;
using NetWorkPayC;

public class DepositInfoUI : InstanceMonoBase<DepositInfoUI>
{
    /// <summary>
    /// These keys are used as the button names, as the switch values in OnCharge, and, for PayPal,
    /// as deposite_type passed to the web view.
    /// </summary>
    public const string channel_key_paypal = "paypal";
    public const string channel_key_credit_card = "credit_card";

    Text text_amount;
    Button OnPaypal;
    Button OnCredit;
    private Button closeBtn;
    private Button contactUsBtn;
    /// <summary>
    /// Placeholder {0} receives the user and device header built in SendServiceEmail.
    /// </summary>
    private const string SupportEmailBody = "{0}\n------------------------------\nPlease tell us how can we help you:\n";
    /// <summary>
    /// Static, so the latest backend charge response is shared by every instance and stays set
    /// after the panel closes.
    /// </summary>
    public static ChargeCreateResponse chargeCreateResponse;

    private static bool Guide_DepositDone;

    /// <summary>
    /// Paths are relative to this object; if a child is missing, Find returns null and the
    /// GetComponent call throws. The method ends by hiding the panel, so it appears only through
    /// Show.
    /// </summary>
    protected override void _Awake()
    {
        Transform transInfo = transform.Find("No_Main/Info");

        text_amount = transInfo.Find("Amount/Value").GetComponent<Text>();

        OnPaypal = transInfo.Find("Channels/OnPaypal").GetComponent<Button>();
        OnPaypal.onClick.AddListener(() => { OnCharge(channel_key_paypal); });
        OnPaypal.name = channel_key_paypal;

        OnCredit = transInfo.Find("Channels/OnCredit").GetComponent<Button>();
        OnCredit.onClick.AddListener(() => { OnCharge(channel_key_credit_card); });
        OnCredit.name = channel_key_credit_card;

        closeBtn = transform.Find("No_Main/OnClose").GetComponent<Button>();
        // RemoveAllListeners clears listeners added from code, so the close handler is registered
        // once even if this runs again.
        closeBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.AddListener(OnCloseBtn);

        contactUsBtn = transform.Find("No_Main/Contact/Button").GetComponent<Button>();
        contactUsBtn.onClick.RemoveAllListeners();
        contactUsBtn.onClick.AddListener(OnContactUsBtn);

        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        OnRefreshUI();
    }

    protected void OnRefreshUI()
    {
        UpdateUI();
    }

    void UpdateUI()
    {
        // Reads commodity, which Show sets; enabling the object without a prior Show would
        // dereference null here.
        text_amount.text = $"${HelperFuncs.AutoDoubleCash(commodity.amount)}";
    }

    public void CloseUI()
    {
        ClosePanel();
    }

    private void ClosePanel()
    {
        gameObject.SetActive(false);
    }

    private void OnCloseBtn()
    {
        ClosePanel();
    }
    private void OnContactUsBtn()
    {
        SendServiceEmail();
    }
    public static void SendServiceEmail()
    {
        // The header holds the user id, app version, device model and operating system, and is
        // inserted into the body template.
        var head = string.Format("ID:{0}\nVersion:{1}\nModel:{2}\n{3}",
            HelperFuncs.GetUserId(),
            Application.version,
            SystemInfo.deviceModel,
            SystemInfo.operatingSystem);
        var content = string.Format(DepositInfoUI.SupportEmailBody, head);
        // AbsoluteUri percent-encodes the spaces and newlines, so the subject and body survive as
        // a single mailto URL; the address comes from FunctionDefine.serverEmail.
        Application.OpenURL(new System.Uri($"mailto:{InstanceMonoBase<FunctionDefine>.Instance.serverEmail}?subject=Contact us&body={content}").AbsoluteUri);
    }

    private void OnCharge(string _channel_key)
    {
        switch (_channel_key)
        {
            case channel_key_paypal:
                {
                    // A new app order id is generated from the user id on each click, while amount
                    // and charge_id come from the commodity passed to Show.
                    DepositChargeData chargeData = new DepositChargeData()
                    {
                        name = channel_key_paypal,
                        method = string.Empty,
                        merchant_id = string.Empty,
                        app_order_id = HelperFuncs.GenerateOrderId(HelperFuncs.GetUserId()),
                        amount = commodity.amount,
                        call_back_url = "http://",
                        currency = "USD",
                        charge_id = commodity.id
                    };
                    // The isPayCenter flag decides which backend handles the PayPal payment.
                    if (InstanceMonoBase<FunctionDefine>.Instance.isPayCenter)
                        OnPaypalCharge_PayC(chargeData);
                    else
                        OnPaypalCharge_BS(chargeData);
                }
                break;
            case channel_key_credit_card:
                {
                    InstanceMonoBase<CreditCardUI>.Instance.Show(commodity);
                    // The credit-card path closes this panel at once, while the PayPal paths leave
                    // it open until a result arrives.
                    ClosePanel();
                }
                break;
        }
    }

    ChargeMallResponse.Commodity commodity;
    public void Show(ChargeMallResponse.Commodity _commodity)
    {
        // Must be assigned before SetActive(true), because activation runs OnEnable right away and
        // UpdateUI reads commodity.
        commodity = _commodity;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 通过贝塔的充值渠道进行充值
    /// </summary>
    void OnPaypalCharge_BS(DepositChargeData chargeData)
    {
        // Sends the method, channel name and commodity id; waitName tags the pending request with
        // this panel's name.
        new ChargeCreateRequest(chargeData.method, chargeData.name, commodity.id, (Response _resp_) =>
        {
            // Any non-zero code counts as failure and returns before chargeCreateResponse is
            // replaced.
            if (_resp_.code != 0)
            {
                HelperFuncs.ShowNotification("<color=#00FFDFFF>Failed</color>");
                return;
            }

            chargeCreateResponse = _resp_ as ChargeCreateResponse;
            if (chargeCreateResponse.data.IsInRisk)
            {
                // Seconds left in the risk window: the server's end time minus the current server
                // time. risk_charge_end_time is nullable, so .Value throws if it is missing.
                int timeCnt = chargeCreateResponse.data.risk_charge_end_time.Value - ServerTimeTool.ServerTimeSpanSecondsInt32;
                // Counts only the minutes within the current hour: 3725 s gives 3725 % 3600 = 125,
                // and 125/60 ≈ 2.08 floors to 2.
                int mins = Mathf.FloorToInt(timeCnt % 3600 / 60.0f);

                if (mins > 0)
                    HelperFuncs.ShowNotification("<color=#00FFDFFF>Failed</color>");
                else
                    HelperFuncs.ShowNotification("<color=#00FFDFFF>Failed</color>");
            }
            else
                InstanceMonoBase<UniWebViewCanvas>.Instance.Show(commodity, new UniWebViewCanvas.UniWebViewParams()
                {
                    order_no = string.Empty,
                    order_id = chargeCreateResponse.data.order_id,
                    url = chargeCreateResponse.data.url,
                    charge_id = chargeCreateResponse.data.charge_id,
                    sub_string = chargeCreateResponse.data.monitor.sub_string,
                    deposite_type = DepositInfoUI.channel_key_paypal,
                });

        }) { waitName = nameof(DepositInfoUI), }.Post();
    }

    #region 接入自己的支付中心
    void OnPaypalCharge_PayC(DepositChargeData chargeData)
    {
        //发起Paypal充值请求->判断是跳webview还是跳原生UI->如果原生要走验证流程，最终确认单子没问题再发货->恢复上线
        LaunchPaypalCharge_PayC(chargeData);
    }

    void LaunchPaypalCharge_PayC(DepositChargeData chargeData)
    {
        // The callback gets the raw response text and parses it into LaunchPaypalResponse, where
        // status 1 is the only value treated as success.
        LaunchPaypalRequest req = new LaunchPaypalRequest((string text) =>
        {
            var launch_paypal_respond = PayCenterResponse.ToObject<LaunchPaypalResponse>(text);
            if (launch_paypal_respond.status != 1)
            {
                HelperFuncs.ShowNotification("<color=#00FFDFFF>Failed</color>");
                Debug.Log($"<color=orange>LaunchPaypalCharge_PayC: status={launch_paypal_respond.status} {launch_paypal_respond.ErrorString()}</color>");
                return;
            }

            Debug.Log($"<color=purple>LaunchPaypalCharge_PayC.order_no => {launch_paypal_respond.data.order_no}</color>");

            //    再次对 data.step 进行判断：
            //        如果 data.step = “webview”，前端进入内嵌 H5 页面；
            //        如果data.step = "complete"，调用 COMMIT 接口
            switch (launch_paypal_respond.data.step)
            {
                // Opens the pay center's page with both the pay-center order_no and this app's
                // order id, so the later steps can link the two.
                case "webview":
                    {
                        InstanceMonoBase<UniWebViewCanvas>.Instance.Show(commodity, new UniWebViewCanvas.UniWebViewParams()
                        {
                            order_no = launch_paypal_respond.data.order_no,
                            order_id = chargeData.app_order_id,
                            url = launch_paypal_respond.data.url,
                            charge_id = chargeData.charge_id,
                            sub_string = launch_paypal_respond.data.monitor.sub_string,
                            deposite_type = DepositInfoUI.channel_key_paypal,
                            currency = chargeData.currency,
                        });
                    }
                    break;
                // No page is needed for this step, so the order is checked straight away by
                // querying its status.
                case "complete":
                    {
                        ConfirmCommitPaypalCharge_PayC(launch_paypal_respond.data.order_no);
                    }
                    break;
                // Any other step is only logged; no notification is shown and the panel stays
                // open.
                default:
                    Debug.LogError($"paypal 充值不应该出现的步骤 payc_response.data.step = {launch_paypal_respond.data.step}");
                    break;
            }
        }) { waitName = nameof(DepositInfoUI), };
        //商户app自己的订单号
        req.AddParam("app_order_id", chargeData.app_order_id);
        //USD美元为单位，小数点后2位精度;如1.00 表示1美元，5.89表示5美元加89美分；
        req.AddParam("amount", chargeData.amount);
        // Gets the placeholder callback URL that OnCharge set.
        req.AddParam("callback_url", chargeData.call_back_url);
        //币种比较靠谱一点
        req.AddParam("currency", chargeData.currency);
        // All parameters must be added before Post sends the request.
        req.Post();
    }

    void ConfirmCommitPaypalCharge_PayC(string order_no)
    {
        // Looks up the pay-center order by order_no. A failed lookup reports failure with false as
        // the last argument, while ConfirmResultPaypalCharge_PayC passes true.
        QueryOrderRequest req = new QueryOrderRequest(order_no, (string text) =>
        {
            QueryOrderResponse resp = PayCenterResponse.ToObject<QueryOrderResponse>(text);
            if (resp.IsFailed)
            {
                HelperFuncs.ShowNotification("<color=#00FFDFFF>Failed</color>");
                // error_code falls back to -1 when the response carries no error object.
                InstanceMonoBase<FunctionDefine>.Instance.OnChargeFailed(commodity, resp.error != null ? resp.error.error_code : -1, resp.error?.error_msg, false);
                return;
            }

            ConfirmResultPaypalCharge_PayC(order_no, resp);
        }) { waitName = nameof(DepositInfoUI), };
        req.Get();
    }

    void ConfirmResultPaypalCharge_PayC(string order_id, QueryOrderResponse response)
    {
        ///订单状态 0：待支付 1：支付中 2：支付失败 3：支付成功 4：已退款',
        var status = response.data.status;
        // Only status 3 (paid) counts as success; pending, processing, failed and refunded orders
        // all take the failure path.
        if (status != 3)
        {
            Debug.Log($"<color=orange>ConfirmResult: status={status} error_code={response.error?.error_code} tips_msg={response.error?.error_msg}</color>");
            HelperFuncs.ShowNotification("<color=#00FFDFFF>Failed</color>");
            InstanceMonoBase<FunctionDefine>.Instance.OnChargeFailed(commodity, response.error != null ? response.error.error_code : -1, response.error?.error_msg, true);
            return;
        }

        // Success hands the commodity to FunctionDefine.OnChargeSucc first and only then hides the
        // panel.
        InstanceMonoBase<FunctionDefine>.Instance.OnChargeSucc(commodity);
        ClosePanel();
    }
    #endregion
}
