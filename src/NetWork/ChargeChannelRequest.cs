/*
 * Requests for the charge endpoints: channel and mall listings, order creation by method, webview
 * and form commits, credit-card creation and the recommended channel. Each constructor only sets
 * api, fields and, for the commits, longer timeouts or repeats. Signing and sending come from
 * HttpRequest.
 */
using System;
using System.Collections.Generic;

namespace NetWork
{
    [Serializable]
    public class ChargeChannelRequest : HttpRequest
    {
        public ChargeChannelRequest(delegate_OnResult _OnResult) : base(_OnResult)
        {
            api = "charge/channel";
        }
    }
    [Serializable]
    public class ChargeMallRequest : HttpRequest
    {
        public ChargeMallRequest(delegate_OnResult _OnResult) : base(_OnResult)
        {
            api = "charge/mall";
        }
    }
    [Serializable]
    public class ChargeCreateRequest : HttpRequest
    {
        public ChargeCreateRequest(string _method, string _channel, int charge_id, delegate_OnResult _OnResult) : base(_OnResult)
        {
            // The method becomes part of the path, so "x" gives "charge/create/x". ResponseParser
            // looks the reply up by this full api string.
            api = "charge/create/" + _method;
            // Adding to Params directly has the same effect as AddParam, and both fields are
            // signed.
            Params.Add(new KeyValuePair<string, object>("name", _channel));
			Params.Add(new KeyValuePair<string, object>("charge_id", charge_id));
        }
    }

    [Serializable]
    public class ChargeWebviewCommitRequest : HttpRequest
    {
        public ChargeWebviewCommitRequest(string order_id, string end_url, string url_params, delegate_OnResult _OnResult) : base(_OnResult)
        {
            api = "charge/webview/commit";
            Params.Add(new KeyValuePair<string, object>("order_id", order_id));
            // Null or empty optional values are not added at all, so they are neither sent nor
            // signed.
            if (!string.IsNullOrEmpty(end_url)) Params.Add(new KeyValuePair<string, object>("end_url", end_url));
            if (!string.IsNullOrEmpty(url_params)) Params.Add(new KeyValuePair<string, object>("url_params", url_params));
            repeat = 5; //用于支付宝轮询
            repeatSpace = 0;
            timeout = 150;
            CallOnceWhenError = true;
        }
    }
 
    [Serializable]
    public class ChargeCreateCreditRequest : HttpRequest
    {
        public ChargeCreateCreditRequest(delegate_OnResult _OnResult) : base(_OnResult)
        {
            api = "charge/create/credit_card";
        }
    }
    [Serializable]
    public class ChargeRecommendChannelRequest : HttpRequest
    {
        public ChargeRecommendChannelRequest(delegate_OnResult _OnResult) : base(_OnResult)
        {
            api = "charge/recommend/channel";
        }
    }
    
    [Serializable]
    public class ChargeFormCommitRequest : HttpRequest
    {
        public ChargeFormCommitRequest(delegate_OnResult _OnResult) : base(_OnResult)
        {
            api = "charge/form/commit";
            // Form commits get 150 seconds instead of the default 15 and keep repeat at its
            // default of 1.
            timeout = 150;
        }
    }
}
