using System;
using System.Collections.Generic;
using NetWork;

namespace NetWorkPayC
{
    [Serializable]
    public class PayCenterError
    {
        public int error_code;
        public string error_msg;
    }

    /// <summary>
    /// Pay center reply: status 1 is success, anything else failed with error telling why.
    /// </summary>
    [Serializable]
    public class PayCenterResponse
    {
        public int status;
        public PayCenterError error;

        public int Status => status;

        public bool IsFailed => status != 1;

        public string ErrorString()
        {
            return error == null ? "" : $"error_code={error.error_code} error_msg={error.error_msg}";
        }

        /// <summary>
        /// Text that does not parse (e.g. "" when no reply came) gives a failed T whose error holds
        /// SerializeFail and the reason, never an exception.
        /// </summary>
        public static T ToObject<T>(string json) where T : PayCenterResponse, new()
        {
            T resp = null;
            string msg = "empty reply";
            try
            {
                resp = JsonHelper.ToObject<T>(json);
            }
            catch (Exception e)
            {
                msg = e.Message;
            }
            return resp ?? new T() { error = new PayCenterError() { error_code = HttpRespCode.SerializeFail, error_msg = msg } };
        }
    }

    [Serializable]
    public class LaunchPaypalResponse : PayCenterResponse
    {
        [Serializable]
        public class Data
        {
            public string order_no;
            public string step;
            public string url;
            public ChargeCreateResponse.Monitor monitor;
        }

        public LaunchPaypalResponse.Data data;
    }

    [Serializable]
    public class LaunchCreditCardResponse : PayCenterResponse
    {
        /// <summary>
        /// The PayPal launch data and the scripts of the card form's pages.
        /// </summary>
        [Serializable]
        public class Data : LaunchPaypalResponse.Data
        {
            /// <summary>
            /// sub_string of a page address => Base64 script to run on it.
            /// </summary>
            public Dictionary<string, string> scripts;

            /// <summary>
            /// The scripts as the web view takes them; null when the reply has none.
            /// </summary>
            public JavaScript[] HelperToJavaScript()
            {
                if (scripts == null)
                    return null;

                List<JavaScript> list = new List<JavaScript>();
                foreach (var pair in scripts)
                {
                    list.Add(new JavaScript() { sub_string = pair.Key, script = pair.Value });
                }
                return list.ToArray();
            }
        }

        public LaunchCreditCardResponse.Data data;
    }

    [Serializable]
    public class QueryOrderResponse : PayCenterResponse
    {
        [Serializable]
        public class Data
        {
            public string order_no;
            /// <summary>
            /// As QueryOrderState: 3 is paid.
            /// </summary>
            public int status;
        }

        public QueryOrderResponse.Data data;
    }
}
