/*
 * Data shapes filled from server JSON. Response carries the common code, time, message and error
 * fields plus optional tag, popup and notification data, and the typed replies passed to ToObject
 * derive from it. Response.ToObject turns a parse exception into a result instead of letting it
 * escape. Balance, KycInfo, PopupNotice and HttpNotification are plain field holders.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace NetWork
{
	[Serializable]
    public class PopupNotice
    {
        public int id;

        /// <summary>
        /// 弹框类型
        /// 见PopupNoticeType
        /// </summary>
        public int type;
        public int start_time;
        public int end_time;
        public string title;
        public string describe;
    }

    [Serializable]
    public class Response
    {
        public int code;
        /// <summary>
        /// Nullable so that a reply without a time member can be told apart; TimeSpan maps that
        /// case to 0.
        /// </summary>
        public int? time;
        public string message;
        public string error;
        public string[] errors;
        
        public Dictionary<string, object> tag;
        public PopupNotice popup_notice;
        public HttpNotification[] notification;

        

        public int TimeSpan
        {
            get
            {
                if (!time.HasValue)
                {
                    return 0;
                }
                return time.Value;
            }
        }

        public bool HasPopupNotice => popup_notice != null;

        /// <summary>
        /// Never null: an absent or empty error reads as "".
        /// </summary>
        public string Error
        {
            get
            {
                if (!string.IsNullOrEmpty(error)) return error;
                return "";
            }
        }

        public string ToJson => JsonHelper.ToJson(this);

        /// <summary>
        /// On a parse exception, the result is a new T with code SerializeFail (100000) and the
        /// exception message in error, so callers test code instead of catching.
        /// </summary>
        public static T ToObject<T>(string jsons) where T : Response, new()
        {
            try
            {
                return JsonHelper.ToObject<T>(jsons);
            }
            catch (Exception e)
            {
                T failed = new T();
                failed.code = HttpRespCode.SerializeFail;
                failed.error = e.Message;
                return failed;
            }
        }
    }


    /// <summary>
    /// 用户余额
    /// </summary>
    [Serializable]
    public class Balance
    {
        /// <summary>
        /// 提现金额
        /// </summary>
        public double money;

        /// <summary>
        /// 钻石
        /// </summary>
        public int chips;

        /// <summary>
        /// 奖励金额
        /// </summary>
        public double bonus;

        /// <summary>
        /// 现金 money + bonus
        /// </summary>
        public double Cash => money + bonus;

        /// <summary>
        /// 钻石 chips
        /// </summary>
        public int Diamond => chips;
    }

    /// <summary>
    /// KYC认证信息
    /// </summary>
    [Serializable]
    public class KycInfo
    {
        public string kyc_level;
        public int status;
        public int need_kyc;
        public string token;
        public int kyc_source;
        public bool is_artificial;
    }
    
    /// <summary>
    /// 通用通知模块
    /// </summary>
    [Serializable]
    public class HttpNotification{
        public string name;
    }
}
