/*
 * Plain serializable record of one deposit order's identifiers, amount and currency. It holds data
 * only and has no methods.
 */
using System;


namespace NetWork
{
    [Serializable]
    public class DepositChargeData
    {
        public string name;
        public string method;
        public string merchant_id;
        public string app_order_id;
        public double amount;
        public string call_back_url;
        public string currency;
        public int charge_id;
    }
}
