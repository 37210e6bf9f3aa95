/*
 * Serializable classes shaped like payment, shop and KYC server replies, with each Response
 * subclass wrapping a nested Data object. A few helpers derive values. Commodity reads rewards and
 * values from its extra_items map. Charge Data types classify risk control steps against
 * ServerTimeTool's server time. The credit response derives a channel name from the order id and
 * error text from its code. ChargeChannelPayCResponse turns channel keys into ChargeChannel
 * entries, and CraeteOrderPayCResponse builds a device info JSON string.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace NetWork
{
    /// <summary>
    /// An amount and an integer is_push flag; both the webview commit data and the order query data
    /// carry one as adjust.
    /// </summary>
    [Serializable]
    public class AdjustData {
        public double amount;
        public int is_push;
    }

    /// <summary>
    /// Describes a payment channel; ToChargeChannels sets only name and leaves method and
    /// merchant_id null.
    /// </summary>
    [Serializable]
    public class ChargeChannel
    {
        public string name;
        public string method;
        public string merchant_id;
    }

    /// <summary>
    /// Reply whose data is an array of payment channels.
    /// </summary>
    [Serializable]
    public class ChargeChannelResponse : Response
    {
        public ChargeChannel[] data;
    }

    /// <summary>
    /// Shop listing reply: data holds commodities, a config and a season card list.
    /// </summary>
    [Serializable]
    public class ChargeMallResponse : Response
    {
        /// <summary>
        /// One purchasable item. Values beyond the fixed fields live in extra_items, and each
        /// accessor below returns 0 when the map is null or the key is missing.
        /// </summary>
        [Serializable]
        public class Commodity
        {
            public int id;
            public int type;
            public double amount;
            /// <summary>
            /// The accessors read the keys "1", "2", "start_time", "pack_id" and "card_number"; all
            /// values are doubles, so the integer accessors truncate.
            /// </summary>
            public Dictionary<string, double> extra_items;  //  start_time 开始时间
            public int posision;
            public int? first_buy;
            public string productId;

            public int extra_recommend;

            public bool IsFirstBuy
            {
                // A lifted comparison: first_buy 2 gives true, while 0, a negative value or null
                // gives false.
                get { return first_buy == null ? false : first_buy > 0; }
            }

            public int UseChannelRecommend
            {
                // Maps extra_recommend to a 0 or 1 flag: 3 gives 1, while 0 or -1 gives 0.
                get { return extra_recommend > 0 ? 1 : 0; }
            }

            public double RewardCash
            {
                get {
                    // TryGetValue also sets cash to 0 on a missing key, so the result is 0 unless
                    // key "1" exists.
                    double cash = 0f;
                    if (extra_items != null)
                        extra_items.TryGetValue("1", out cash);
                    return cash;
                }
            }

            public double RewardDiamond
            {
                get
                {
                    // Same pattern as RewardCash, but under key "2".
                    double diamon = 0;
                    if (extra_items != null)
                        extra_items.TryGetValue("2", out diamon);
                    return diamon;
                }
            }

            public double StartTime
            {
                get
                {
                    // Returns the raw double stored under "start_time"; no unit conversion happens
                    // here.
                    double time = 0;
                    if (extra_items != null)
                        extra_items.TryGetValue("start_time", out time);
                    return time;
                }
            }

            public int PackId
            {
                get
                {
                    double pack_id = 0;
                    if (extra_items != null)
                        extra_items.TryGetValue("pack_id", out pack_id);
                    // The cast truncates toward zero, so a stored 12.9 gives 12.
                    return (int)pack_id;
                }
            }

            public int CardNum
            {
                get
                {
                    double card_num = 0;
                    if (extra_items != null)
                        extra_items.TryGetValue("card_number", out card_num);
                    // Same truncating cast as PackId, under key "card_number".
                    return (int)card_num;
                }
            }
        }

        [Serializable]
        public class Config
        {
            public string diamond;
        }

        /// <summary>
        /// Regular commodities and season cards arrive as separate arrays beside the config.
        /// </summary>
        [Serializable]
        public class Data
        {
            public Commodity[] list;
            public Config config;
            public Commodity[] season_card_list;
        }

        public ChargeMallResponse.Data data;
    }

    #region
    /// <summary>
    /// Reply to creating a charge: order ids, a url, a monitor substring list and risk control
    /// timing.
    /// </summary>
    [Serializable]
    public class ChargeCreateResponse : Response
    {
        [Serializable]
        public class Monitor {
            public string[] sub_string;
        }

        [Serializable]
        public class Data
        {
            public string step;
            public int charge_id;
            public string order_id;
            public string url;
            public int? risk_charge_end_time;
            public Monitor monitor;

            public bool IsRiskStep
            {
                get
                {
                    // True only when step is exactly "risk_control"; null or empty gives false.
                    return (!string.IsNullOrEmpty(step) && step == "risk_control");
                }
            }

            public bool IsInRisk
            {
                get
                {
                    if (IsRiskStep)
                    {
                        // In risk only while the end time is still after the server time. For
                        // example, an end of 1000 against a server time of 900 gives true, while
                        // against 1000 it gives false. A null end time gives false.
                        return (risk_charge_end_time != null && risk_charge_end_time > ServerTimeTool.ServerTimeSpanSecondsInt32);
                    }
                    return false;
                }
            }
        }

        public ChargeCreateResponse.Data data;
    }

    #endregion

    #region
    /// <summary>
    /// Result of committing a charge from a webview: status, balance, amounts, channel and
    /// adjustment.
    /// </summary>
    [Serializable]
    public class ChargeWebviewCommitResponse : Response
    {
        [Serializable]
        public class Data
        {
            public string step;
            public int charge_id;
            public int status;
            public string order_id;
            public Balance balance;
            public long user_id;
            public int id;
            public string error;
            public int error_handle;
            public int? charge_activity_id;
            public Balance charge_amount;
            public string channel;
            public string net_amount;
            public AdjustData adjust;
        }

        public ChargeWebviewCommitResponse.Data data;
    }
    #endregion

    #region
    /// <summary>
    /// Pairs a substring with a script string; credit charge data carries an array of these.
    /// </summary>
    [Serializable]
    public class JavaScript {
        public string sub_string;
        public string script;
    }

    /// <summary>
    /// Reply for a charge that may need a form: fields describe the inputs, and error_code marks
    /// failure.
    /// </summary>
    [Serializable]
    public class ChargeCreateCreditResponse : Response
    {
        [Serializable]
        public class Monitor {
            public string[] sub_string;
        }

        /// <summary>
        /// One form input described by key, type, title and placeholder strings.
        /// </summary>
        [Serializable]
        public class Field
        {
            public string key;
            public string type;
            public string title;
            public string placeholder;
        }

        [Serializable]
        public class Data
        {
            public string step;
            public int charge_id;
            public string order_id;
            public string url;
            public string js;
            public Monitor monitor;
            public JavaScript[] javascript;
            public Field[] fields;
            /// <summary>
            /// Private cache that only ChannelName sets; it is distinct from the public channel
            /// field below.
            /// </summary>
            string _channel;

            public long user_id;
            public int? id;
            public string error;
            public int?  error_handle;
            public int? error_code;
            public int? charge_activity_id;
            public string channel;

            /// <summary>
            /// Returns the cached name, or else the part of order_id before its last underscore,
            /// and caches it. For example, "abc_pay_123" gives "abc_pay". For "123" or "_123" (idx
            /// 0) it returns "" and caches nothing, so later calls recompute.
            /// </summary>
            public string ChannelName()
            {
                if (!string.IsNullOrEmpty(_channel))
                    return _channel;

                if (string.IsNullOrEmpty(order_id))
                    return "";

                int idx = order_id.LastIndexOf('_');
                if (idx > 0)
                {
                    _channel = order_id.Substring(0, idx);
                    return _channel;
                }
                return "";
            }

            public bool WaitForm
            {
                // True only when step is "wait_form" and at least one field is present.
                get { return step == "wait_form" && fields != null && fields.Length > 0; }
            }

            public bool Failed
            {
                // Failure depends on error_code alone; an error string with a null code does not
                // count as failed.
                get { return error_code != null; }
            }

            public string Error
            {
                get
                {
                    return string.IsNullOrEmpty(error) ? "" : error;
                }
            }

            public int ErrorCode
            {
                get {
                    // Casting the nullable throws InvalidOperationException when error_code is
                    // null, so check Failed first.
                    return (int)error_code;
                }
            }

            public string ErrorEx
            {
                get
                {
                    // Returns "" when there is no code, the fixed text "Fail" for code 400, and
                    // otherwise the error text or "".
                    if (error_code == null)
                        return "";
                    else if ((int)error_code == 400)
                        return "Fail";
                    else
                        return Error;
                }
            }
        }

        public ChargeCreateCreditResponse.Data data;
    }

    #endregion

    #region
    /// <summary>
    /// A recommended channel name plus the form fields it needs, in the same Field shape as the
    /// credit response.
    /// </summary>
    [Serializable]
    public class ChargeRecommendChannelResponse : Response
    {
        [Serializable]
        public class Field
        {
            public string key;
            public string type;
            public string title;
            public string placeholder;
        }

        [Serializable]
        public class Data
        {
            public string channel;
            public Field[] fields;
        }

        public ChargeRecommendChannelResponse.Data data;
    }

    /// <summary>
    /// Form commit replies share the credit response shape, including its ChannelName and error
    /// helpers.
    /// </summary>
    [Serializable]
    public class ChargeFormCommitResponse : ChargeCreateCreditResponse
    {
    }

    #endregion

    #region
    /// <summary>
    /// PayC channel list reply: a white list plus a map from channel name to string arrays.
    /// </summary>
    [Serializable]
    public class ChargeChannelPayCResponse : Response
    {
        [Serializable]
        public class Data
        {
            public string[] white_list;
            public Dictionary<string, string[]> channel_list;
        }

        public ChargeChannelPayCResponse.Data data;


        /// <summary>
        /// Builds one ChargeChannel per channel_list key and sets only name, so the string arrays
        /// are dropped. The order follows dictionary enumeration. A null channel_list yields an
        /// empty array, but data itself must not be null.
        /// </summary>
        public ChargeChannel[] ToChargeChannels()
        {
            List<ChargeChannel> chs = new List<ChargeChannel>();
            if (data.channel_list != null)
            {
                foreach (String key in data.channel_list.Keys)
                {
                    chs.Add(new ChargeChannel()
                    {
                        name = key
                    });
                }
            }
            return chs.ToArray();
        }
    }

    /// <summary>
    /// PayC order creation reply with amount, currency, callback url, risk control state, KYC info
    /// and extra parameters.
    /// </summary>
    [Serializable]
    public class CraeteOrderPayCResponse : Response
    {
        [Serializable]
        public class Data
        {
            public string app_order_id;
            public double amount;
            public string call_back_url;
            public string currency;
            public int charge_id;
            public string step;
            public int? risk_charge_end_time;
            public bool except_risk_control;
            public string app_data;
            public string[] white_list;
            public KycInfo kyc_info;
            public Dictionary<string, object> extra_params;
            public bool IsRiskStep
            {
                get
                {
                    return (!string.IsNullOrEmpty(step) && step == "risk_control");
                }
            }

            public bool IsInRisk
            {
                get
                {
                    if (IsRiskStep)
                    {
                        // Same rule as ChargeCreateResponse, except that except_risk_control set
                        // to true gives false even while the end time is ahead.
                        return (risk_charge_end_time != null && risk_charge_end_time > ServerTimeTool.ServerTimeSpanSecondsInt32) && !except_risk_control;
                    }
                    return false;
                }
            }

            public bool IsRiskUser {
                // Checks a separate step value, "risk_user", independent of IsRiskStep.
                get { return step == "risk_user"; }
            }

            /// <summary>
            /// Adds device and app details to extra_params in place and returns the map as JSON via
            /// JsonHelper, or "" on any exception. Dictionary.Add throws on a duplicate key, so a
            /// second call, or a map that already holds one of these keys, reaches the catch and
            /// returns "".
            /// </summary>
            public string GetExtraParamJson()
            {
                try
                {
                    // Creates the map when the reply had none, so the device keys can still be
                    // added.
                    if (extra_params == null)
                        extra_params = new Dictionary<string, object>();

                    // user_agent holds the OS description from SystemInfo, and platform is the
                    // fixed string "Android".
                    extra_params.Add("user_agent", SystemInfo.operatingSystem);
                    extra_params.Add("platform", "Android");
                    extra_params.Add("app_vesion", Application.version);
                    extra_params.Add("device_model", SystemInfo.deviceModel);
                    // mobile_uid and client_ips are both sent as integer 0.
                    extra_params.Add("mobile_uid", 0);
                    extra_params.Add("language", Application.systemLanguage.ToString());
                    extra_params.Add("client_ips", 0);
                    return JsonHelper.ToJson(extra_params);
                }
                catch (Exception)
                {

                }

                return "";
            }

        }

        public CraeteOrderPayCResponse.Data data;
    }


    /// <summary>
    /// KYC state attached to a queried order; it has the fields of KYCOptionalInfoResponse.Data
    /// plus trigger and certification values.
    /// </summary>
    [Serializable]
    public class KYCOptionalInfoData
    {
        public string token;
        public string kyc_level;
        public int status;
        public int need_kyc;
        public int reward_bonus;
        public int kyc_type;
        public int kyc_source;
        public bool is_artificial;
        public int kyc_trigger_source;
        public int real_certification;
        public int need_certification;
    }

    /// <summary>
    /// Order query reply with amounts, balance, a recommended commodity, error and tip messages,
    /// KYC info and adjustment.
    /// </summary>
    [Serializable]
    public class QueryOrderPayCResponse : Response
    {
        [Serializable]
        public class Data
        {
            public int id;
            public string order_no;
            public string app_order_id;
            public int charge_id;
            public double amount;
            public int status;
            public string source_name;
            public Balance balance;
            public double net_amount;
            public ChargeMallResponse.Commodity recommend_charge;
            public int error_code;
            public string error_msg;
            public string tips_msg;
            public KYCOptionalInfoData kyc_info_optional;
            public AdjustData adjust;


            public string ChannelName
            {
                get
                {
                    // Exposes source_name, turning null into "".
                    return string.IsNullOrEmpty(source_name) ? "" : source_name;
                }
            }

            public string ErrorMsg
            {
                get
                {
                    return string.IsNullOrEmpty(error_msg) ? "" : error_msg;
                }
            }

            public string TipsMsg
            {
                get
                {
                    // Falls back to ErrorMsg, so it yields tips_msg, else error_msg, else "".
                    return string.IsNullOrEmpty(tips_msg) ? ErrorMsg : tips_msg;
                }
            }

        }

        public QueryOrderPayCResponse.Data data;
    }
    #endregion


    /// <summary>
    /// Token plus status for starting KYC.
    /// </summary>
    [Serializable]
    public class KYCTokenResponse : Response {

        [Serializable]
        public class Data
        {
            public int status;
            public string token;
        }

        public KYCTokenResponse.Data data;
    }


    /// <summary>
    /// Completion reply with a status and a separate kyc_status.
    /// </summary>
    [Serializable]
    public class KYCCompleteResponse : Response
    {
        [Serializable]
        public class Data
        {
            public int status;
            public int kyc_status;
        }

        public KYCCompleteResponse.Data data;
    }

    /// <summary>
    /// Optional KYC details such as level, reward bonus, type and source values.
    /// </summary>
    [Serializable]
    public class KYCOptionalInfoResponse : Response
    {
        [Serializable]
        public class Data
        {
            public string token;
            public string kyc_level;
            public int status;
            public int need_kyc;
            public int reward_bonus;
            public int kyc_type;
            public int kyc_source;
            public bool is_artificial;
        }

        public KYCOptionalInfoResponse.Data data;
    }


    /// <summary>
    /// Reward claim reply with a status and the bonus amount.
    /// </summary>
    [Serializable]
    public class KYCOptionalGetRewardResponse : Response
    {
        [Serializable]
        public class Data
        {
            public int status;
            public int reward_bonus;
        }

        public KYCOptionalGetRewardResponse.Data data;
    }

    /// <summary>
    /// Current KYC status and level.
    /// </summary>
    [Serializable]
    public class KYCStatusResponse : Response
    {
        [Serializable]
        public class Data
        {
            public int status;
            public string kyc_level;
        }

        public KYCStatusResponse.Data data;
    }
}
