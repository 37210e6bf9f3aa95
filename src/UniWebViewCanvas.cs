/*
 * Shows a payment page and reports the result to the server. On Android and iOS the page loads in
 * a cloned UniWebView; in the editor it opens in the system browser, with a manual commit panel.
 * Show resets the per-order state, stores the commodity and params, and starts the load. Page
 * events record how long each URL takes to load and inject a configured script when a page URL
 * matches one. Update polls the live URL against the success substrings, and a match, a close or
 * the editor Commit button calls ConfirmCommit. buyStatus lets only the first confirm after Show
 * send a request, whose response drives OnChargeSucc or OnChargeFailed and then closes the canvas.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


// 跨平台的WebView客户端
public class UniWebViewCanvas : InstanceMonoBase<UniWebViewCanvas>
{
    /// <summary>
    /// GetURLKeywords lowercases the URL before matching, so these entries must stay lowercase to
    /// match.
    /// </summary>
    private static string[] URLKeywords = new string[] { "paypal", "3ds", "arcot", "reddot", "glocash" };

    /// <summary>
    /// Load timing for one URL: start holds a realtimeSinceStartup stamp, and after End the end
    /// field holds elapsed seconds rather than a timestamp.
    /// </summary>
    [Serializable]
    public class LoadUrlTime
    {
        public string url;
        public float start;
        public float end;

        public LoadUrlTime(string _url)
        {
            url = _url;
            Start();
        }

        public void Start()
        {
            start = Time.realtimeSinceStartup;
        }

        public void End()
        {
            // A start of 10.0 and a current time of 12.5 give end 2.5. An entry that never
            // finishes keeps end 0, and the commit methods leave it out of their totals.
            end = Time.realtimeSinceStartup - start;
        }

        public string ToTAValue
        {
            get
            {
                // Two-decimal duration, an underscore, then the URL: end 2.5 with url "a.com"
                // gives "2.50_a.com".
                return string.Format("{0:f2}_{1}", end, url);
            }
        }
    }

    /// <summary>
    /// Per-order payment settings handed to Show and kept in a serialized field, so they appear in
    /// the inspector while a payment runs.
    /// </summary>
    [Serializable]
    public class UniWebViewParams
    {
        public string deposite_type;                // 跳转类型 paypal|credit_card
        public int charge_id;                       // 充值档位id
        public string order_id;                     // 订单号
        public string order_no;                     // 订单号
        public string channel;                      // "payretailers"
        public string url;                          // 支付网址
        public string currency;                     // 货币类型
        public string[] sub_string;                 // 充值成功网页时,需满足其中至少1个字串
        public NetWork.JavaScript[] javascripts;    // 浏览器内执行的脚本

        /// <summary>
        /// Returns "USD" when currency is null or empty.
        /// </summary>
        public string Currency
        {
            get
            {
                if (!string.IsNullOrEmpty(currency))
                    return currency;

                return "USD";
            }
        }
        /// <summary>
        /// Overwrites each script with its Base64-decoded text, so it must run only once per params
        /// object.
        /// </summary>
        public void DeBase64JS()
        {
            if (null != javascripts)
                for (int i = 0; i < javascripts.Length; ++i)
                {
                    javascripts[i].script = HelperFuncs.Base64StringToString(javascripts[i].script);
                }
        }

        /// <summary>
        /// An explicit channel wins. Otherwise the channel is order_id up to its last underscore,
        /// cached into channel: "abc_pay_123" gives "abc_pay". An id with no underscore, or whose
        /// only underscore is its first character, returns empty and caches nothing.
        /// </summary>
        public string ChannelName()
        {
            if (!string.IsNullOrEmpty(channel))
                return channel;

            if (string.IsNullOrEmpty(order_id))
                return "";

            var index = order_id.LastIndexOf('_');

            if(index > 0)
            {
                channel = order_id.Substring(0, index);
                return channel;
            }

            return "";
        }

        /// <summary>
        /// True when the URL contains any success substring. A null or empty URL, or a null list,
        /// gives false. Because of string.Contains, an empty entry matches any non-empty URL.
        /// </summary>
        public bool CheckChargeEnd(string _target)
        {
            if (string.IsNullOrEmpty(_target) || null == sub_string) return false;

            for (int i = 0; i < sub_string.Length; ++i)
            {
                if (_target.Contains(sub_string[i]))
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Returns the script of the first entry whose sub_string occurs in the URL, so list order
        /// settles overlapping matches; returns empty when none match.
        /// </summary>
        public string CheckEvaluateJavaScript(string _target)
        {
            if (null == javascripts) return "";

            for (int i = 0; i < javascripts.Length; ++i)
            {
                if (_target.Contains(javascripts[i].sub_string))
                {
                    return javascripts[i].script;
                }
            }

            return "";
        }
        /// <summary>
        /// Builds rich text for the editor's js field: each sub_string in large red, then its
        /// script on the next line.
        /// </summary>
        public string JavaScriptsToString()
        {
            if (null == javascripts) return "";

            string str = "";
            if (null != javascripts)
            {
                for (int i = 0; i < javascripts.Length; ++i)
                {
                    str += " <size=36><color=#ff0000ff>sub_string=" + javascripts[i].sub_string + "</color></size>\nscript=" + javascripts[i].script + "\n";
                }
            }

            return str;
        }
        /// <summary>
        /// Logs all success substrings on one line, separated by spaces.
        /// </summary>
        public void PrintSubStrings()
        {
            var result = "";
            for(int i = 0; i < sub_string.Length; ++i)
            {
                result += sub_string[i] + " ";
            }
            Debug.Log("sub_string:" + result);
        }
    }

    #region Widgets
    string monitor_url;
    GameObject gob_MobilePlatform;
    /// <summary>
    /// webViewTemp is the template placed in the scene. webView is the live clone made by
    /// AutoCreateWebView and released by OnClose.
    /// </summary>
    UniWebView webViewTemp;
    UniWebView webView;
    RectTransform rtf_WebRect;
    RectTransform rtf_DevpWebRect;
    InputField inputField;
    Text desc;

    GameObject gob_Editor;
    InputField if_order_id;
    InputField if_end_url;
    InputField if_url_params;
    InputField if_js;
    #endregion

    IntervalTime intervalTime;             // 定时检查充值状况
    string currPageStartedUrl;               // 当前刚启动加载的url
    string currPageFinishedUrl;
    /// <summary>
    /// Holds one entry per distinct URL started since the last Show; a confirm sums the finished
    /// ones into the two fields below.
    /// </summary>
    List<LoadUrlTime> loadUrlTimes;
    float allUrlLoadTime;
    int allUrlLoadCount;

    /// <summary>
    /// Becomes true once any confirm has begun, which stops Update from starting another.
    /// </summary>
    bool CheckedURL {
        get
        {
            return buyStatus > 0;
        }
    }
    /// <summary>
    /// Empty when no live web view exists, as in the editor or after a close on device.
    /// </summary>
    string currURL
    {
        get
        {
            if (!webView)
                return "";

            return webView.Url;
        }
    }

    // 0未选购 1发起回调中 2发起回调完成 3回调结果完成
    int buyStatus = 0;
    float one_start_time;
    /// <summary>
    /// The item being bought. Show sets it, and every success or failure report receives it.
    /// </summary>
    NetWork.ChargeMallResponse.Commodity commodity;

    [SerializeField]
    UniWebViewParams uniWebViewParams;

    /// <summary>
    /// Finds every widget by hierarchy path, so renaming any child object breaks startup with a
    /// null reference.
    /// </summary>
    void Start()
    {
        gob_MobilePlatform = transform.Find("MobilePlatform").gameObject;
        rtf_WebRect = gob_MobilePlatform.transform.Find("WebRect").GetComponent<RectTransform>();
        rtf_DevpWebRect = gob_MobilePlatform.transform.Find("DevpWebRect").GetComponent<RectTransform>();
        webViewTemp = gob_MobilePlatform.transform.Find("UniWebView").GetComponent<UniWebView>();
        inputField = gob_MobilePlatform.transform.Find("Toolbar/InputField").GetComponent<InputField>();
        desc = gob_MobilePlatform.transform.Find("Toolbar/DescScrollView/Viewport/Content").GetComponent<Text>();
        gob_MobilePlatform.transform.Find("Toolbar/Go").GetComponent<Button>().onClick.AddListener(OnGo);
        gob_MobilePlatform.transform.Find("Toolbar/Back").GetComponent<Button>().onClick.AddListener(OnBack);
        gob_MobilePlatform.transform.Find("Toolbar/Close").GetComponent<Button>().onClick.AddListener(() => { OnClose(); });

        gob_Editor = transform.Find("Editor").gameObject;
        if_order_id = gob_Editor.transform.Find("order_id").GetComponent<InputField>();
        if_end_url = gob_Editor.transform.Find("end_url").GetComponent<InputField>();
        if_url_params = gob_Editor.transform.Find("url_params").GetComponent<InputField>();
        if_js = gob_Editor.transform.Find("js").GetComponent<InputField>();
        gob_Editor.transform.Find("Commit").GetComponent<Button>().onClick.AddListener(OnCommit);
        gob_Editor.transform.Find("Close").GetComponent<Button>().onClick.AddListener(() => { OnClose(); });

        // Copies only the first configured script to the clipboard, and only when one exists.
        if_js.transform.Find("Copy").GetComponent<Button>().onClick.AddListener(()=> { if (null!=uniWebViewParams && null != uniWebViewParams.javascripts && uniWebViewParams.javascripts.Length > 0) GUIUtility.systemCopyBuffer = uniWebViewParams.javascripts[0].script; });

        // Stays hidden until Show activates it.
        gameObject.SetActive(false);

        intervalTime = new IntervalTime(1);
        loadUrlTimes = new List<LoadUrlTime>();

        // SetDevp flips the URL box, Go, Back and the description panel, so on devices they end up
        // opposite to how the scene was saved.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SetDevp();
        }
    }  
    void Update()
    { 
        // webView stays null in the editor, so this polling happens only on device.
        if(intervalTime.IsNextTime && webView != null)
        {
            CheckChargeEnd(webView.Url);
        }
    }

    /// <summary>
    /// On a success match it confirms with pay_status 1 and the matched URL as end_url.
    /// </summary>
    void CheckChargeEnd(string url)
    {
        if (CheckedURL) return;

        if(null != uniWebViewParams)
        {
            var ret = uniWebViewParams.CheckChargeEnd(url);
            if(ret)
            {
                ConfirmCommit(uniWebViewParams.order_no, 1, url);
            }
        }
    }

    #region callback
    /// <summary>
    /// Clones the template under the same parent, keeping its world position, then subscribes the
    /// page handlers. OnClose clears webView on device, so a later Show clones and wires a fresh
    /// instance.
    /// </summary>
    void AutoCreateWebView()
    {
        if (null == webView)
        {
            webView = Instantiate(webViewTemp, webViewTemp.transform.parent, true);
            webView.gameObject.SetActive(true);
        }
        Debug.Log("AutoCreateWebView success");

        webView.OnPageStarted += PageStarted;
        webView.OnPageFinished += PageFinished;
        webView.OnPageErrorReceived += PageErrorReceived;
        webView.OnPageProgressChanged += PageProgressChanged;
        webView.OnMessageReceived += MessageReceived;
        webView.OnShouldClose += ShouldClose;
        webView.OnFileDownloadStarted += FileDownloadStarted;
        webView.OnFileDownloadFinished += FileDownloadFinished;
        webView.SetShowSpinnerWhileLoading(true);
        webView.BackgroundColor = Color.white;
    }

    /// <summary>
    /// Debug toolbar action that loads whatever URL is typed in the box.
    /// </summary>
    void OnGo()
    {
        webView.Load(inputField.text);
    }
    void OnBack()
    {
        webView.GoBack();
    }
    /// <summary>
    /// First confirms with pay_status 0 and the current URL; if a confirm already ran, buyStatus
    /// makes this a no-op. _dis is false only when called from ShouldClose, where the web view
    /// closes itself: the view is stopped, its cache cleared and the reference dropped, but its
    /// object is not destroyed here.
    /// </summary>
    void OnClose(bool _dis = true)
    {
        ConfirmCommit(uniWebViewParams.order_no, 0, currURL);

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (webView)
            {
                webView.Stop();
                webView.CleanCache();
                if(_dis)
                {
                    webView.gameObject.SetActive(false);
                    Destroy(webView.gameObject);
                }
                webView = null;
            }
        }

        // In the editor only this line takes effect, since web view teardown is device-only.
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Reports the typed end URL and params with pay_status 1. The confirm inside OnClose then
    /// returns at once, because buyStatus is already 1.
    /// </summary>
    void OnCommit()
    {
        ConfirmCommit(uniWebViewParams.order_no, 1, if_end_url.text, if_url_params.text);
        OnClose();
    }

    /// <summary>
    /// isPayCenter picks the route. The non-pay-center route takes order_id from the params and
    /// ignores order_no and pay_status; the pay-center route uses order_no and pay_status and
    /// ignores both URL arguments.
    /// </summary>
    public void ConfirmCommit(string order_no, int pay_status, string end_url = "", string url_params = "")
    {
        if (!FunctionDefine.Instance.isPayCenter)
        {
            ConfirmCommit_BS(uniWebViewParams.order_id, end_url, url_params);
        }
        else
        {
            ConfirmCommit_PayC(order_no, pay_status);
        }
    }

    public void ConfirmCommit_BS(string order_id, string end_url, string url_params)
    {
        if (buyStatus > 0) return;      // 防止重复调用

        // Totals only finished loads: entries with end 1.2, 0 and 0.8 give a count of 2 and a time
        // of 2.0.
        allUrlLoadCount = 0;
        allUrlLoadTime = 0;
        for (int i = 0; i < loadUrlTimes.Count; ++i)
        {
            if (loadUrlTimes[i].end > 0)
            {
                allUrlLoadCount++;
                allUrlLoadTime += loadUrlTimes[i].end;
            }
        }
        // buyStatus is 1 when the request is sent, 2 when the response arrives and 3 once the
        // result is handled.
        buyStatus = 1;

        new NetWork.ChargeWebviewCommitRequest(
            order_id,
            end_url,
            url_params,
            _resp_ =>
            {
                buyStatus = 2;
                // Code 0 passes the response data on for result handling.
                if (0 == _resp_.code)
                {
                    ConfirmResult_BS(order_id, ((NetWork.ChargeWebviewCommitResponse)_resp_).data);
                }
                else
                {
                    HelperFuncs.ShowNotification("<color=#00FFDFFF>Failed</color>");
                    double dollar = 0;
                    if (null != commodity.extra_items)
                        commodity.extra_items.TryGetValue("1", out dollar);
                    // OnClose calls ConfirmCommit again, which returns at once because buyStatus
                    // is 2.
                    OnClose();
                    FunctionDefine.Instance.OnChargeFailed(commodity, _resp_.code, _resp_ != null ? _resp_.error : null);
                }
            }
            )
        { waitName = GetType().Name }.Post();

        // The view and canvas are hidden as soon as the request is posted. The callback later runs
        // OnClose for the full teardown.
        if (webView)
            webView.Hide();

        gameObject.SetActive(false);
    }


    public void ConfirmResult_BS(string order_id, NetWork.ChargeWebviewCommitResponse.Data response)
    {
        buyStatus = 3;

        double dollar = 0;
        if (null != commodity.extra_items)
            commodity.extra_items.TryGetValue("1", out dollar);
        dollar = dollar + commodity.extra_recommend;

        // Only status 3 counts as success; any other status reports a failure with code -1 and the
        // response's error text.
        if (3 != response.status)
        {
            HelperFuncs.ShowNotification("<color=#00FFDFFF>Failed</color>");
            FunctionDefine.Instance.OnChargeFailed(commodity, -1, response.error, true);
        }
        else
        {
            if (!string.IsNullOrEmpty(response.net_amount))
            {
                var amount = response.net_amount;
                FunctionDefine.Instance.OnChargeSucc(commodity);
            }
            else
            {
                var amount = string.Format("{0:f2}", commodity.amount);
                FunctionDefine.Instance.OnChargeSucc(commodity);
            }
        }

        // buyStatus is 3 here, so the confirm inside OnClose sends nothing.
        OnClose();
    }


    #region  PayCenter
    /// <summary>
    /// Follows the same state steps as ConfirmCommit_BS, but queries the pay center with a GET
    /// request that carries pay_status.
    /// </summary>
    public void ConfirmCommit_PayC(string order_no, int pay_status)
    {
        if (buyStatus > 0) return;      // 防止重复调用

        allUrlLoadCount = 0;
        allUrlLoadTime = 0;
        for (int i = 0; i < loadUrlTimes.Count; ++i)
        {
            if (loadUrlTimes[i].end > 0)
            {
                allUrlLoadCount++;
                allUrlLoadTime += loadUrlTimes[i].end;
            }
        }
        buyStatus = 1;


        var request = new NetWorkPayC.QueryOrderRequest(
            order_no,
            text =>
            {
                buyStatus = 2;
                // The callback receives raw text and parses it into a QueryOrderResponse here.
                var resp_ = NetWorkPayC.PayCenterResponse.ToObject<NetWorkPayC.QueryOrderResponse>(text);

                if (!resp_.IsFailed)
                {
                    ConfirmResult_PayC(order_no, pay_status, resp_);
                }
                else
                {
                    HelperFuncs.ShowNotification("<color=#00FFDFFF>Failed</color>");
                    double dollar = 0;
                    if (null != commodity.extra_items)
                        commodity.extra_items.TryGetValue("1", out dollar);
                    OnClose();
                    // The error code falls back to -1 when the response has no error object.
                    FunctionDefine.Instance.OnChargeFailed(commodity, resp_.error!=null? resp_.error.error_code:-1, resp_.error?.error_msg);
                }
            }
        )
        { waitName = GetType().Name
        };
        // Callers pass 1 from a success-URL match or the editor Commit, and 0 from a close.
        request.AddParam("pay_status", pay_status);
        request.Get();

        if (webView)
            webView.Hide();

        gameObject.SetActive(false);
    }

    public void ConfirmResult_PayC(string order_id, int pay_status, NetWorkPayC.QueryOrderResponse response)
    {
        // Clearing channel makes a later ChannelName call derive it again from order_id.
        uniWebViewParams.channel = string.Empty;
        buyStatus = 3;

        double dollar = 0;
        if (null != commodity.extra_items)
            commodity.extra_items.TryGetValue("2", out dollar);
        dollar = dollar + commodity.extra_recommend;

        // Success requires data.status 3.
        if (3 != response.data.status)
        {
            HelperFuncs.ShowNotification("<color=#00FFDFFF>Failed</color>");
            FunctionDefine.Instance.OnChargeFailed(commodity, response.error != null ? response.error.error_code : -1, response.error?.error_msg, true);
        }
        else
        {
            FunctionDefine.Instance.OnChargeSucc(commodity);
            // On success it also closes the deposit screen that matches deposite_type; other types
            // close nothing extra.
            switch (uniWebViewParams.deposite_type)
            {
                case "paypal":
                    {
                        InstanceMonoBase<DepositInfoUI>.Instance.CloseUI();
                    }
                    break;
                case "credit_card":
                    {
                        InstanceMonoBase<CreditCardUI>.Instance.CloseUI();
                    }
                    break;
            }
        }
        OnClose();
    }
    #endregion

    // 检查充值是否完成
    static bool CheckChargeEnd(string[] sub_string, string _target)
    {
        // Returns true as soon as any substring occurs in the target, and false when none does.
        for (int i = 0; i < sub_string.Length; ++i)
        {
            if (_target.Contains(sub_string[i]))
                return true;
        }

        return false;
    }

    /// <summary>
    /// A revisited URL restarts its existing entry, so each URL keeps one entry with its latest
    /// start; an unseen URL gets a new entry.
    /// </summary>
    void StartUrlTime(string url)
    {
        for (int i = 0; i < loadUrlTimes.Count; ++i)
        {
            if (loadUrlTimes[i].url == url)
            {
                loadUrlTimes[i].Start();
                return;
            }
        }
        loadUrlTimes.Add(new LoadUrlTime(url));
    }
    /// <summary>
    /// Ends every entry with this URL. A finish for a URL that was never started changes nothing.
    /// </summary>
    void EndUrlTime(string url)
    {
        for (int i = 0; i < loadUrlTimes.Count; ++i)
        {
            if (loadUrlTimes[i].url == url)
            {
                loadUrlTimes[i].End();
            }
        }
    }

    /// <summary>
    /// Returns the keywords found in the URL, comma-joined in array order. A URL containing the
    /// second and fourth keywords gives those two joined by a comma; no match gives empty.
    /// </summary>
    static string GetURLKeywords(string _url)
    {
        _url = _url.ToLower();
        var result = "";
        for (int i = 0; i < URLKeywords.Length; ++i)
        {
            if (_url.Contains(URLKeywords[i]))
            {
                if (result.Length > 0)
                {
                    result += "," + URLKeywords[i];
                }
                else
                {
                    result = URLKeywords[i];
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Records the start time and shows the URL in the debug description text.
    /// </summary>
    void PageStarted(UniWebView webView, string url)
    {
        one_start_time = Time.realtimeSinceStartup;
        currPageStartedUrl = url;
        StartUrlTime(url);
        desc.text = "UniWebViewCanvas PageStarted: " + url;
        Debug.Log("UniWebViewCanvas　PageStarted: " + url);
    }
    /// <summary>
    /// After recording the load time, it looks up a script for this URL. AddJavaScript defines it,
    /// and on result code "0" setTimeout calls all() after 1000 ms. If that evaluation fails, all()
    /// is called directly, so every configured script must define a global function named all.
    /// </summary>
    void PageFinished(UniWebView webView, int statusCode, string url)
    {
        currPageFinishedUrl = url;
        EndUrlTime(url);
        desc.text = "UniWebViewCanvas PageFinished: " + url;
        Debug.Log("UniWebViewCanvas　PageFinished: " + url);
        if (null != uniWebViewParams)
        {
            var js = uniWebViewParams.CheckEvaluateJavaScript(url);
            if (!string.IsNullOrEmpty(js))
            {
                Debug.Log("UniWebViewCanvas  start 　　AddJavaScript: " + js);
                webView.AddJavaScript(js, (payload0) =>
                {
                    if (payload0.resultCode.Equals("0"))
                    {
                        Debug.Log("UniWebViewCanvas ｜AddJavaScript｜ Succ: identifier=" + payload0.identifier);

                        Debug.Log("UniWebViewCanvas start ｜EvaluateJavaScript｜: " +js);
                        webView.EvaluateJavaScript("setTimeout(all,1000);", payload1 =>
                        {
                            if (payload1.resultCode.Equals("0"))
                            {
                                Debug.Log("UniWebViewCanvas ｜EvaluateJavaScript｜ Succ: identifier=" + payload1.identifier);
                            }
                            else
                            {
                                Debug.LogError("UniWebViewCanvas ｜EvaluateJavaScript｜ Fail: identifier=" + payload1.identifier + " data=" + payload1.data);
                                webView.EvaluateJavaScript("all();", payload2 =>
                                {
                                    if (payload2.resultCode.Equals("0"))
                                    {
                                        Debug.Log("UniWebViewCanvas ｜EvaluateJavaScript all｜Succ: identifier=" + payload2.identifier);
                                    }
                                    else
                                    {
                                        Debug.LogError("UniWebViewCanvas ｜EvaluateJavaScript all｜ Fail: identifier=" + payload2.identifier + " data=" + payload2.data);
                                    }
                                });
                            }
                        });
                    }
                    else
                    {
                        Debug.LogError("UniWebViewCanvas ｜AddJavaScript｜ Fail: identifier=" + payload0.identifier + " data=" + payload0.data);
                    }
                });
            }
        }
    }
    /// <summary>
    /// These handlers do nothing; they only complete the set subscribed in AutoCreateWebView.
    /// </summary>
    void PageErrorReceived(UniWebView webView, int errorCode, string errorMessage)
    {

    }
    void PageProgressChanged(UniWebView webView, float progress)
    {
    }
    void MessageReceived(UniWebView webView, UniWebViewMessage message)
    {
    }
    /// <summary>
    /// Returning true lets the web view close, while OnClose(false) confirms and drops the
    /// reference without destroying the object.
    /// </summary>
    bool ShouldClose(UniWebView webView)
    {
        OnClose(false);
        return true;
    }

    void FileDownloadStarted(UniWebView webView, string remoteUrl, string fileName)
    {
    }
    void FileDownloadFinished(UniWebView webView, int errorCode, string remoteUrl, string diskPath)
    {
    }
    #endregion

    /// <summary>
    /// Resets buyStatus, the page URLs and the load timings before loading, so nothing carries over
    /// from the last order.
    /// </summary>
    public void Show(NetWork.ChargeMallResponse.Commodity _commodity, UniWebViewParams _params)
    {
        buyStatus = 0;
        currPageStartedUrl = "";
        currPageFinishedUrl = "";
        commodity = _commodity;
        loadUrlTimes.Clear();
        uniWebViewParams = _params;
        // Scripts are decoded before the editor panel or the page events read them.
        uniWebViewParams.DeBase64JS();

        gameObject.SetActive(true);

        if_url_params.text = "";

        // In the editor, the URL opens in the system browser and the manual panel is filled with
        // order_id and the scripts. It returns before any web view exists, so webView stays null
        // and Update never polls.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.LinuxEditor)
        {
            Application.OpenURL(uniWebViewParams.url);

            gob_Editor.SetActive(true);
            gob_MobilePlatform.SetActive(false);

            if_order_id.text = uniWebViewParams.order_id;
            if_end_url.text = "";

            if_js.text = uniWebViewParams.JavaScriptsToString();
            return;
        }

        Debug.Log("UniWebViewCanvas Show");

        gob_Editor.SetActive(false);
        gob_MobilePlatform.SetActive(true);

        AutoCreateWebView();

        // Loading starts only after the handlers are wired, so PageStarted sees the first URL.
        webView.Load(uniWebViewParams.url);
    }


    /// <summary>
    /// Whichever state the URL box is in, the URL box, Go, Back and the description panel all
    /// switch to the opposite of that state.
    /// </summary>
    public void SetDevp()
    {
        if (inputField.gameObject.activeSelf)
        {
            inputField.gameObject.SetActive(false);
            gob_MobilePlatform.transform.Find("Toolbar/Go").gameObject.SetActive(false);
            gob_MobilePlatform.transform.Find("Toolbar/Back").gameObject.SetActive(false);
            gob_MobilePlatform.transform.Find("Toolbar/DescScrollView").gameObject.SetActive(false);
        }
        else
        {
            inputField.gameObject.SetActive(true);
            gob_MobilePlatform.transform.Find("Toolbar/Go").gameObject.SetActive(true);
            gob_MobilePlatform.transform.Find("Toolbar/Back").gameObject.SetActive(true);
            gob_MobilePlatform.transform.Find("Toolbar/DescScrollView").gameObject.SetActive(true);
        }
    }
}
