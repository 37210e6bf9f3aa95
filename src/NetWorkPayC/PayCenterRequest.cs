/*
 * Builds pay center calls: callers create a request, or a subclass that fixes api and may add
 * params, add their params, then call Post or Get. Send first runs GenSign, which appends app_key
 * and timestamp, sorts all params by ordinal key and appends the sign. The params then go into the
 * URL query for GET or into form fields for POST. The wait prompt named by waitName is shown after
 * sending and hidden in the completion callback, which logs non-finished states and hands the
 * reply text to OnResult.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using NetWork;

namespace NetWorkPayC
{
    /// <summary>
    /// A pay center request: its params with app_key and timestamp are signed with the app secret
    /// (sha1 of the key-sorted "k=v&amp;k=v" followed by the secret), sent to payCenterUrl/{api}, and
    /// the reply text is handed to the callback ("" when no reply came back).
    /// </summary>
    public class PayCenterRequest
    {
        public string api;
        public string waitName;          //等待提示名字
        /// <summary>
        /// Request timeout in seconds, turned into a TimeSpan in Send.
        /// </summary>
        public int timeout = 15;
        protected CallbackDef.OnCallBack1String OnResult;
        /// <summary>
        /// Kept in insertion order until GenSign sorts it; duplicate keys are kept, and each copy
        /// appears in both the signed text and the sent params.
        /// </summary>
        protected List<KeyValuePair<string, object>> Params = new List<KeyValuePair<string, object>>();

        public PayCenterRequest(CallbackDef.OnCallBack1String _OnResult)
        {
            OnResult = _OnResult;
        }

        public void AddParam(string key, object value)
        {
            Params.Add(new KeyValuePair<string, object>(key, value));
        }

        /// <summary>
        /// Adds app_key, timestamp and the sign last; values are signed as their ToString() text.
        /// </summary>
        void GenSign()
        {
            AddParam("app_key", FunctionDefine.Instance.payCenterAppKey);
            AddParam("timestamp", ServerTimeTool.ServerTimeSpanSecondsInt32);
            // Ordinal order compares char codes, so the signed text does not depend on culture;
            // e.g. order_no=A1 plus the added keys gives "app_key=..&order_no=A1&timestamp=.."
            // before the secret is appended.
            Params.Sort((l, r) => string.CompareOrdinal(l.Key, r.Key));
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Params.Count; i++)
            {
                sb.Append((i > 0 ? "&" : "") + Params[i].Key + "=" + Params[i].Value);
            }
            // sign is added after the text is built, so it is not part of what it signs and ends
            // up last among the sent params.
            AddParam("sign", HttpRequest.Hash(sb.ToString() + FunctionDefine.Instance.payCenterAppSecret).ToLower());
        }

        public void Post()
        {
            Send(false);
        }

        public void Get()
        {
            Send(true);
        }

        void Send(bool isGet)
        {
            GenSign();
            // api comes from a subclass constructor or the caller; with an empty api the URL ends
            // in a slash.
            string url = $"{FunctionDefine.Instance.payCenterUrl}/{api}";
            if (isGet)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < Params.Count; i++)
                {
                    // Values are escaped here, while the signed text used the raw ToString values.
                    sb.Append((i > 0 ? "&" : "?") + Params[i].Key + "=" + Uri.EscapeDataString(Params[i].Value.ToString()));
                }
                url += sb.ToString();
            }
            HTTPRequest request = new HTTPRequest(new Uri(url), isGet ? HTTPMethods.Get : HTTPMethods.Post, (_req_, _resp_) =>
            {
                if (!string.IsNullOrEmpty(waitName))
                {
                    WaittingUI.Instance.Hide(waitName);
                }
                // The callback also runs for Error, Aborted and timeout states; these are logged,
                // and OnResult still runs after the wait prompt is hidden.
                if (_req_.State != HTTPRequestStates.Finished)
                {
                    DebugLog.LogWarning("PayCenter request fail: api=【" + api + "】, error=" + HTTPHelper.ToRequestErrorString(_req_));
                }
                OnResult?.Invoke(_resp_ != null ? _resp_.DataAsText : "");
            });
            if (!isGet)
            {
                for (int i = 0; i < Params.Count; i++)
                {
                    // POST carries the same signed params as form fields instead of query
                    // parameters.
                    request.AddField(Params[i].Key, Params[i].Value.ToString());
                }
            }
            request.Timeout = TimeSpan.FromSeconds(timeout);
            BestHTTPManager.SetDefHeaders(request);
            request.Send();

            // Shown after the request is queued; the callback's Hide with the same name closes it.
            if (!string.IsNullOrEmpty(waitName))
            {
                WaittingUI.Instance.Show(waitName);
            }
        }
    }

    public class LaunchPaypalRequest : PayCenterRequest
    {
        public LaunchPaypalRequest(CallbackDef.OnCallBack1String _OnResult) : base(_OnResult)
        {
            api = "pay/paypal";
        }
    }

    public class LaunchCreditCardRequest : PayCenterRequest
    {
        public LaunchCreditCardRequest(CallbackDef.OnCallBack1String _OnResult) : base(_OnResult)
        {
            api = "pay/credit_card";
        }
    }

    /// <summary>
    /// Asks the state of a pay center order (data.status as in QueryOrderState).
    /// </summary>
    public class QueryOrderRequest : PayCenterRequest
    {
        public QueryOrderRequest(string order_no, CallbackDef.OnCallBack1String _OnResult) : base(_OnResult)
        {
            api = "pay/query";
            // Added at construction, so order_no is in the list before GenSign sorts and signs it.
            AddParam("order_no", order_no);
        }
    }
}
