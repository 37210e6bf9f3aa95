using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace NetWork
{
	[Serializable]
    public class ResponseParser{
        /// <summary>
        /// An api without a registered parser, or a parser that throws, gives a SerializeFail
        /// response and never an exception; the error text holds the api and the raw json.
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
                Response normal = new Response();
                normal.code = HttpRespCode.SerializeFail;
                normal.error = "[" + api + "]: error=" + e.Message + ", json=" + json;
                return normal;
            }
        }

        /// <summary>
        /// Same behaviour as ToObject, with the same dictionary and the same codes.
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
                Response normal = new Response();
                normal.code = HttpRespCode.SerializeFail;
                normal.error = "[" + api + "]: error=" + e.Message + ", json=" + json;
                return normal;
            }
        }
	
        /// <summary>
        /// Keys are api paths; a parser registered twice under one key makes Dictionary.Add throw.
        /// </summary>
        static Dictionary<string, CallbackDef.OnCallBackResp2> responseParsers = new Dictionary<string, CallbackDef.OnCallBackResp2>();
	}
}
