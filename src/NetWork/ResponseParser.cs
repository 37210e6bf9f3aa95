/*
 * Maps an api path to the Response subtype its reply is parsed into. ToObject and ToObjectEx look
 * the api up in the static responseParsers table and run the stored parser on the JSON text. An
 * api with no entry, or a parser that throws, yields a plain Response with code SerializeFail and
 * an error that names the api.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace NetWork
{
	[Serializable]
    public class ResponseParser{
        /// <summary>
        /// A missing key and any exception both become SerializeFail; in the exception case the raw
        /// json is also copied into error.
        /// </summary>
        public static Response ToObject(string api, string json){
            try
            {
                if (responseParsers.TryGetValue(api, out CallbackDef.OnCallBackResp2 parser))
                {
                    return parser(api, json);
                }

                return new Response() { code = HttpRespCode.SerializeFail, error = "[" + api + "]: error=未注册解析器" };
            }
            catch (Exception e)
            {
                Response failed = new Response();
                failed.code = HttpRespCode.SerializeFail;
                failed.error = "[" + api + "]: error=" + e.Message + ", json=" + json;
                return failed;
            }
        }

        /// <summary>
        /// Uses the same lookup and gives the same failure results as ToObject.
        /// </summary>
        public static Response ToObjectEx(string api, string json)
        {
            try
            {
                if (responseParsers.TryGetValue(api, out CallbackDef.OnCallBackResp2 parser))
                {
                    return parser(api, json);
                }

                return new Response() { code = HttpRespCode.SerializeFail, error = "[" + api + "]: error=未注册解析器" };
            }
            catch (Exception e)
            {
                Response failed = new Response();
                failed.code = HttpRespCode.SerializeFail;
                failed.error = "[" + api + "]: error=" + e.Message + ", json=" + json;
                return failed;
            }
        }
	
        /// <summary>
        /// Lookup is by exact string, so each key must equal a request's api field character for
        /// character, and a new request type needs an entry here. Every parser ignores its api
        /// argument and calls Response.ToObject&lt;T&gt;, which already turns its own parse
        /// failures into SerializeFail.
        /// </summary>
        static Dictionary<string, CallbackDef.OnCallBackResp2> responseParsers = new Dictionary<string, CallbackDef.OnCallBackResp2>()
        {
            { "charge/channel", (api, json) => Response.ToObject<ChargeChannelResponse>(json) },
            { "charge/mall", (api, json) => Response.ToObject<ChargeMallResponse>(json) },
            // ChargeCreateRequest puts the method into the path; the deposit screen's is empty.
            { "charge/create/", (api, json) => Response.ToObject<ChargeCreateResponse>(json) },
            { "charge/webview/commit", (api, json) => Response.ToObject<ChargeWebviewCommitResponse>(json) },
            { "charge/create/credit_card", (api, json) => Response.ToObject<ChargeCreateCreditResponse>(json) },
            { "charge/recommend/channel", (api, json) => Response.ToObject<ChargeRecommendChannelResponse>(json) },
            { "charge/form/commit", (api, json) => Response.ToObject<ChargeFormCommitResponse>(json) },
            { "payment/user/channel", (api, json) => Response.ToObject<ChargeChannelPayCResponse>(json) },
            { "payment/order", (api, json) => Response.ToObject<CraeteOrderPayCResponse>(json) },
            { "payment/query", (api, json) => Response.ToObject<QueryOrderPayCResponse>(json) },
            { "kyc/token", (api, json) => Response.ToObject<KYCTokenResponse>(json) },
            { "kyc/status", (api, json) => Response.ToObject<KYCStatusResponse>(json) },
            { "kyc/info", (api, json) => Response.ToObject<KYCOptionalInfoResponse>(json) },
            { "kyc/reward", (api, json) => Response.ToObject<KYCOptionalGetRewardResponse>(json) },
            { "kyc/submit", (api, json) => Response.ToObject<KYCCompleteResponse>(json) },
        };
	}
}
