/*
 * Collects a credit card's number, expiry, CVC, first and last name and email, checks all six
 * fields every frame, and enables the confirm button only when every one passes. Show stores the
 * commodity and sets the deposit info panel as the return target. Confirming posts a launch
 * request built from the form, then branches on the step the server returns: a failure notice, an
 * in-app web view, an immediate order query, or an external browser. After browser mode, resuming
 * the app queries the order, and the query result reports success or failure through
 * FunctionDefine. commodity and IsBrowserMode are static, so all instances share them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using NetWork;
using NetWorkPayC;

//-----------------------------------------------
// 綁定信用卡
//-----------------------------------------------
public class CreditCardUI : InstanceMonoBase<CreditCardUI>
{
    //-----------------------------------------
    private NoticeInputField if_cardnumber;
    private NoticeInputField if_carddate;
    private NoticeInputField if_cardcvc;
    private NoticeInputField if_firstname;
    private NoticeInputField if_lastname;
    private NoticeInputField if_email;

    private ScrollRect scrollRect;
    private float srcContentHeight;

    private Button btn_confirm;
    private Button closeBtn;

    private GameObject gob_ClickCVC;
    private RectTransform tf_floatCVC;

    /// <summary>
    /// Set when the server answers with the "browser" step; OnApplicationPause reads it on resume
    /// to query the order once, and Show resets it.
    /// </summary>
    private static bool IsBrowserMode = false;

    /// <summary>
    /// Count of fields that passed validation in the current frame; Update recounts it from zero
    /// every frame.
    /// </summary>
    private int checkCount = 0;

    private ChargeCreateCreditResponse chargeCreateResponse;
    /// <summary>
    /// When non-empty, closing reopens the deposit info panel; Show sets it, while CloseUI and a
    /// successful charge clear it first.
    /// </summary>
    public string backShowUI = string.Empty;
    /// <summary>
    /// Static, so the commodity from the latest Show supplies the charge amount and id and is
    /// passed to every success or failure report.
    /// </summary>
    private static ChargeMallResponse.Commodity commodity;
    private RectTransform content => scrollRect.content;

    protected override void _Awake()
    {
        //--------------------------------------------
        scrollRect = transform.Find("No_Main/ScrollView").GetComponent<ScrollRect>();
        srcContentHeight = content.rect.height;

        //--------------------------------------------
        if_cardnumber = new NoticeInputField(content.Find("InputField_Number"), "Card Number", NIFType.CardNumber);
        if_cardnumber.InputClearNotice = false;

        //--------------------------------------------
        if_carddate = new NoticeInputField(content.Find("InputField_Date"), "Vaild Thru", NIFType.CreditDate);
        if_carddate.InputClearNotice = false;

        //--------------------------------------------
        if_cardcvc = new NoticeInputField(content.Find("InputField_CVC"), "CVC", NIFType.CVC);
        if_cardcvc.InputClearNotice = false;

        if_firstname = new NoticeInputField(content.Find("InputField_First"), "First Name", NIFType.EnName);
        if_firstname.InputClearNotice = false;

        if_lastname = new NoticeInputField(content.Find("InputField_Last"), "Last Name", NIFType.EnName);
        if_lastname.InputClearNotice = false;

        if_email = new NoticeInputField(content.Find("InputField_Email"), "Email", NIFType.Email);
        if_email.InputClearNotice = false;

        //--------------------------------------------
        btn_confirm = transform.Find("No_Main/OnConfirm").GetComponent<Button>();
        btn_confirm.onClick.AddListener(OnConfirm);

        // The CVC help button sits inside the CVC field's own hierarchy, under Title/HelpBtn.
        var btn_helpCVC = if_cardcvc.rectTransform.Find("Title/HelpBtn").GetComponent<Button>();
        btn_helpCVC.onClick.AddListener(ShowFloatCVC);

        //--------------------------------------------
        //!!! 触控任意位置关闭浮动窗口
        gob_ClickCVC = transform.Find("ClickCVC").gameObject;
        gob_ClickCVC.GetComponent<Button>().onClick.AddListener(HideFloatCVC);
        tf_floatCVC = if_cardcvc.transform.Find("FloatCVC") as RectTransform;

        gob_ClickCVC.SetActive(false);
        tf_floatCVC.gameObject.SetActive(false);

        //--------------------------------------------
        closeBtn = transform.Find("No_Main/_OnClose_").GetComponent<Button>();
        closeBtn.onClick.AddListener(OnCloseBtn);

        // Starts hidden; Show activates it, which runs OnEnable and clears the form.
        gameObject.SetActive(false);
    }

    private void Update()
    {
        // An empty field has its notice cleared and does not count; a non-empty field counts only
        // when its check returns true. Example: five valid fields and an empty email give
        // checkCount 5, so confirm stays disabled.
        checkCount = 0;
        if (string.IsNullOrEmpty(if_cardnumber.Value)) if_cardnumber.noticePanel.Clear();
        else if (if_cardnumber.CheckCardNumber(true)) checkCount++;

        if (string.IsNullOrEmpty(if_carddate.Value)) if_carddate.noticePanel.Clear();
        else if (if_carddate.CheckDateLen7(true)) checkCount++;

        if (string.IsNullOrEmpty(if_cardcvc.Value)) if_cardcvc.noticePanel.Clear();
        else if (if_cardcvc.CheckCVC(true)) checkCount++;

        if (string.IsNullOrEmpty(if_firstname.Value)) if_firstname.noticePanel.Clear();
        else if (if_firstname.CheckFirstName(true)) checkCount++;

        if (string.IsNullOrEmpty(if_lastname.Value)) if_lastname.noticePanel.Clear();
        else if (if_lastname.CheckLastName(true)) checkCount++;

        if (string.IsNullOrEmpty(if_email.Value)) if_email.noticePanel.Clear();
        else if (if_email.CheckEmail(true)) checkCount++;

        btn_confirm.interactable = (checkCount == 6);
    }

    private void OnEnable()
    {
        // Every activation resets the inputs, so a reopened panel never shows the previous card's
        // details.
        OnRefreshUI();
    }

    protected void OnRefreshUI()
    {
        if_cardnumber.ValueNoNotify = string.Empty;
        if_carddate.ValueNoNotify = string.Empty;
        if_cardcvc.ValueNoNotify = string.Empty;
        if_firstname.ValueNoNotify = string.Empty;
        if_lastname.ValueNoNotify = string.Empty;
        if_email.ValueNoNotify = string.Empty;
        btn_confirm.gameObject.SetActive(true);
    }

    public void CloseUI()
    {
        // Clearing the return target first makes this close without reopening the deposit info
        // panel.
        backShowUI = string.Empty;
        ClosePanel();
    }

    private void ClosePanel()
    {
        gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(backShowUI))
        {
            DepositInfoUI.Instance.Show(commodity);
        }
    }

    private void OnConfirm()
    {
        OnConfirm_PayC();
    }

    private void OnCloseBtn()
    {
        ClosePanel();
    }

    private void ShowFloatCVC()
    {
        gob_ClickCVC.SetActive(true);
        tf_floatCVC.gameObject.SetActive(true);
        // Stops any running tween on the hint, so a second tap restarts the animation rather than
        // stacking onto it.
        tf_floatCVC.DOKill();

        // The hint starts flat, grows to full height in 0.3s, and stays up for 2s. It then shrinks
        // over 0.2s and hides itself and the tap blocker.
        tf_floatCVC.localScale = new Vector3(1f, 0f, 1f);

        tf_floatCVC.DOScaleY(1f, 0.3f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            tf_floatCVC.DOScaleY(0, 0.2f).SetDelay(2).SetEase(Ease.InSine).OnComplete(() =>
            {
                tf_floatCVC.gameObject.SetActive(false);
                gob_ClickCVC.SetActive(false);
            });
        });
    }

    private void HideFloatCVC()
    {
        // Killing the tweens also cancels the pending delayed shrink from ShowFloatCVC before this
        // shrink starts from the current scale.
        tf_floatCVC.DOKill();
        tf_floatCVC.DOScaleY(0, 0.2f).SetEase(Ease.InSine).OnComplete(() =>
        {
            tf_floatCVC.gameObject.SetActive(false);
            gob_ClickCVC.SetActive(false);
        });
    }

    //------------------------------------------------------
    public void Show(ChargeMallResponse.Commodity _commodity)
    {
        // Clearing the flag keeps a leftover browser-mode state from an earlier purchase from
        // firing an order query on resume.
        IsBrowserMode = false;
        commodity = _commodity;
        backShowUI = "DepositInfoUI";
        gameObject.SetActive(true);
    }
    //切出时没有触发回调，比如覆盖了一层通知
    private void OnApplicationPause(bool pause)
    {
        // Acts only on resume (pause false) after a browser-step launch. The flag is cleared
        // first, so later resumes do not query the same order again.
        if (IsBrowserMode && !pause && launchCreditCardPayResponse != null)
        {
            IsBrowserMode = false;
            ConfirmCommit_PayC(launchCreditCardPayResponse.data?.order_no);
        }
    }

    //--------------------------------------------------------------------
    private void OnConfirm_PayC()
    {
        // The order id is generated from the user id. Amount and charge_id come from the static
        // commodity, so Show must have run before confirming.
        DepositChargeData chargeData = new DepositChargeData
        {
            name = DepositChannelType.credit_card,
            method = string.Empty,
            merchant_id = string.Empty,
            app_order_id = HelperFuncs.GenerateOrderId(HelperFuncs.GetUserId()),
            amount = commodity.amount,
            call_back_url = "http://www.baidu.com",
            currency = "USD",
            charge_id = commodity.id
        };

        LaunchCharge_PayC(chargeData);
    }

    private LaunchCreditCardResponse launchCreditCardPayResponse;

    private void LaunchCharge_PayC(DepositChargeData chargeData)
    {
        LaunchCreditCardRequest launchCreditCardPayRequest = new LaunchCreditCardRequest((text) =>
        {
            // The response is parsed even when it failed. If it carries an order number, that
            // order is still queried; if not, ConfirmCommit_PayC only shows a failure notice.
            launchCreditCardPayResponse = PayCenterResponse.ToObject<LaunchCreditCardResponse>(text);

            if (launchCreditCardPayResponse.IsFailed)
            {
                Debug.Log($"<color=orange>{"OnConfirm_PayC: status=" + launchCreditCardPayResponse.Status + " " + launchCreditCardPayResponse.ErrorString()}</color>");
                ConfirmCommit_PayC(launchCreditCardPayResponse.data?.order_no);
                return;
            }

            Debug.Log("<color=purple>OnConfirm_PayC.order_no => " + launchCreditCardPayResponse.data.order_no + "</color>");


            OnSelectChargeStep_PayC(chargeData);
        });

        launchCreditCardPayRequest.AddParam("app_order_id", chargeData.app_order_id);
        launchCreditCardPayRequest.AddParam("amount", chargeData.amount);
        launchCreditCardPayRequest.AddParam("callback_url", chargeData.call_back_url);
        launchCreditCardPayRequest.AddParam("currency", chargeData.currency);
        launchCreditCardPayRequest.AddParam("country", "US");
        launchCreditCardPayRequest.AddParam("card_number", if_cardnumber.ToCardNumber);
        launchCreditCardPayRequest.AddParam("cvc", if_cardcvc.Value);
        // The expiry is split on '/'. A 5-character value such as "08/27" gets "20" prefixed,
        // sending year "2027" and month "08". A longer value such as "08/2027" sends its year as
        // typed.
        string[] arrDates = if_carddate.Value.Split('/');
        if (if_carddate.Value.Length == 5)
        {
            launchCreditCardPayRequest.AddParam("year", "20" + arrDates[1]);
        }
        else
        {
            launchCreditCardPayRequest.AddParam("year", arrDates[1]);
        }
        launchCreditCardPayRequest.AddParam("month", arrDates[0]);
        launchCreditCardPayRequest.AddParam("first_name", if_firstname.Value);
        launchCreditCardPayRequest.AddParam("last_name", if_lastname.Value);
        launchCreditCardPayRequest.AddParam("email", if_email.Value);
        launchCreditCardPayRequest.AddParam("white_list", string.Empty);
        launchCreditCardPayRequest.waitName = nameof(CreditCardUI);
        launchCreditCardPayRequest.Post();
    }

    private void OnSelectChargeStep_PayC(DepositChargeData chargeData)
    {
        // The switch has no default, so any step value not listed here produces no notice and no
        // further call.
        switch (launchCreditCardPayResponse.data.step)
        {
            case "wait_form":
                HelperFuncs.ShowNotification("<color=#00FFDFFF>Failed</color>");
                // This step is reported as a failure with error code -1.
                FunctionDefine.Instance.OnChargeFailed(commodity, -1, "OnSelectChargeStep_PayC wait_form");
                break;
            case "webview":
                // The web view receives the order number, URL, monitor substring and generated
                // scripts, and carries on the payment from there.
                InstanceMonoBase<UniWebViewCanvas>.Instance.Show(commodity,
                new UniWebViewCanvas.UniWebViewParams
                {
                    order_no = launchCreditCardPayResponse.data.order_no,
                    order_id = chargeData.app_order_id,
                    url = launchCreditCardPayResponse.data.url,
                    charge_id = chargeData.charge_id,
                    sub_string = launchCreditCardPayResponse.data.monitor.sub_string,
                    javascripts = launchCreditCardPayResponse.data.HelperToJavaScript(),
                    deposite_type = DepositChannelType.credit_card,
                    currency = chargeData.currency
                });
                break;
            case "complete":
                // The server reports the charge done, so the order is queried straight away to
                // confirm it.
                ConfirmCommit_PayC(launchCreditCardPayResponse.data.order_no);
                break;
            case "browser":
                // The flag is set before leaving for the browser so that the next resume triggers
                // the order query.
                IsBrowserMode = true;
                Application.OpenURL(launchCreditCardPayResponse.data.url);
                break;
        }
    }


    public void ConfirmCommit_PayC(string order_no)
    {
        // A null or empty order number only logs and shows a failure notice; OnChargeFailed is not
        // called in that case.
        if (!string.IsNullOrEmpty(order_no))
        {
            new QueryOrderRequest(order_no, (text) =>
            {
                QueryOrderResponse queryOrderResponse = PayCenterResponse.ToObject<QueryOrderResponse>(text);
                if (queryOrderResponse.IsFailed)
                {
                    HelperFuncs.ShowNotification("<color=#00FFDFFF>Failed</color>");
                    // When the error details are missing, the code falls back to -1 and the
                    // message to null.
                    FunctionDefine.Instance.OnChargeFailed(commodity, queryOrderResponse.error?.error_code ?? -1, queryOrderResponse.error?.error_msg);
                    return;
                }
                ConfirmResult_PayC(order_no, queryOrderResponse);
            })
            { waitName = "CreditCardUI" }.Get();
        }
        else
        {
            DebugLog.Log("ConfirmCommit_PayC order_no = null");
            HelperFuncs.ShowNotification("<color=#00FFDFFF>Failed</color>");
        }
    }

    public void ConfirmResult_PayC(string order_no, QueryOrderResponse response)
    {
        // Any status other than 3 counts as failure. It is reported with an extra true argument,
        // which the other failure paths do not pass.
        if (response.data.status != 3)
        {
            Debug.Log($"<color=orange>ConfirmResult: status={response.data.status} error_code={response.error?.error_code} tips_msg={response.error?.error_msg}</color>");
            HelperFuncs.ShowNotification("<color=#00FFDFFF>Failed</color>");
            FunctionDefine.Instance.OnChargeFailed(commodity, response.error?.error_code ?? -1, response.error?.error_msg, true);
            return;
        }
        // On success the return target is cleared before ClosePanel, so the panel closes without
        // reopening the deposit info panel.
        backShowUI = string.Empty;
        FunctionDefine.Instance.OnChargeSucc(commodity);
        ClosePanel();
    }
}
