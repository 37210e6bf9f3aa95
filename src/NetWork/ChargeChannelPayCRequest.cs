/*
 * Three payment requests built on HttpRequest: one fetches the user's channel list, one creates an
 * order for a charge_id, and one queries an order by app_order_id. Each constructor sets api and
 * fields, and the query also sets timeout to 60 and repeat to 3 with no gap.
 */
using System;

namespace NetWork
{
    [Serializable]
    public class ChargeChannelPayCRequest : HttpRequest
    {
        public ChargeChannelPayCRequest(delegate_OnResult _OnResult) : base(_OnResult)
        {
            api = "payment/user/channel";
            timeout = 15;
        }
    }
    [Serializable]
    public class CraeteOrderPayCRequest : HttpRequest
    {
        public CraeteOrderPayCRequest(string name, int charge_id, int use_channel_recommend, delegate_OnResult _OnResult) : base(_OnResult)
        {
            api = "payment/order";
            AddParam("name", name);
            AddParam("charge_id",charge_id);
            AddParam("use_channel_recommend",use_channel_recommend);
            // A new id from HelperFuncs.CreateRandomIds(32) is made for every request object, so
            // each order creation carries its own session_id.
            AddParam("session_id", HelperFuncs.CreateRandomIds(32));
        }
    }
    [Serializable]
    public class QueryOrderPayCRequest : HttpRequest
    {
        public QueryOrderPayCRequest(string app_order_id, delegate_OnResult _OnResult) : base(_OnResult)
        {
            api = "payment/query";
            AddParam("app_order_id", app_order_id);
            repeat = 3; //用于支付宝轮询
            repeatSpace = 0;
            timeout = 60;
            CallOnceWhenError = true;
        }
    }
   

   
}
