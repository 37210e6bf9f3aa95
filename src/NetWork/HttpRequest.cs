/*
 * Base class for the client's signed HTTP calls: a request's constructor sets api, tuning fields
 * and parameters, then Post or Get hands the object to BestHTTPManager. The body is built by
 * GenWWWForm, SetBestHTTPFields, GenPostJsonData or GenGetParams. Each of these first makes sure a
 * timestamp parameter exists, then calls GenSignature, which sorts Params by key, joins them as
 * key=value pairs, appends FunctionDefine.Instance.authKey and hashes the text with SHA-1. The
 * lowercase hex result goes out under the field name "signature". GenEncryptSignature instead
 * signs only the encrypted and timestamp members of an already built JSON object.
 */
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;
using System.ComponentModel;
using BestHTTP;
using ICSharpCode.SharpZipLib.GZip;

namespace NetWork
{
    [Serializable]
    public class HttpRequest
    {
		/// <summary>
		/// Callback type held in OnResult; it receives the Response for this request.
		/// </summary>
		public delegate void delegate_OnResult(Response resp);

        /// <summary>
        /// Used by the constructor for timeout. Subclasses may overwrite it after base() returns,
        /// as the webview and form commit requests do with 150.
        /// </summary>
        private const int defTimeOut = 15;
        public const int userLoginTimeOut = 30;

		public delegate_OnResult OnResult;
        /// <summary>
        /// Relative path such as "kyc/status". GenSignature logs it, and it must match a key in
        /// ResponseParser's table for the reply to parse.
        /// </summary>
        public string api;
        
		/// <summary>
		/// In GenSignature this turns on the GET rule that escapes "&amp;" in values of keys
		/// containing "picture".
		/// </summary>
		public bool isGet;
        [Obsolete("使用[useRawData]")]
        public string postContentType;
        public bool useRawData;
        /// <summary>
        /// Field name under which GenWWWForm, SetBestHTTPFields and GenPostJsonData send the hash;
        /// GenGetParams writes the same name as literal text.
        /// </summary>
        private const string SignatureName = "signature";
        public float delayReq;      //请求延迟（只在最后一个请求触发的时候有效）
        public int repeat;          //重复请求的次数
        public float repeatSpace;   //重复请求的时间
        public bool CallOnceWhenError;  //当出错的时候调用回调
        public int failType;        //是否按照错误处理
        public string failDesc;     //处理失败后的描述
        public CallbackDef.OnCallBackParams0 OnFailedOK;
        /// <summary>
        /// When above zero, GenSignature and GenEncryptSignature log the api. The constructor sets
        /// it to 2.
        /// </summary>
        public int needLog;

		protected List<KeyValuePair<string, object>> Params;  //通过设置Param来添加参数(web post form)，会自动计算一个SignatureName=sha1('string'...+ authKey)，最好以字符串形式传递参数
        protected byte[] fileData;                       //如果是web post，附件的二进制数据

		/// <summary>
		/// Plain text fed to the hash: the joined pairs plus authKey. It is kept after GenSignature
		/// runs.
		/// </summary>
		protected string signature;
        /// <summary>
        /// Lowercase 40-character SHA-1 hex of signature; this is the value that is sent.
        /// </summary>
        protected string signatured;
        /// <summary>
        /// These two do for GenEncryptSignature's encrypted/timestamp text what signature and
        /// signatured do for Params.
        /// </summary>
        protected string encryptSignature;
        protected string encryptSignatured;
        protected bool needToken;        //是否需要token验证
        public int timeout;             //超时时间
        public bool isUnique;            //全局唯一请求，新的请求会屏蔽旧的未完成的相同要求
        public bool doWithNoToken;       //维护或者token不能登录，回调
        public string waitName;          //等待提示名字
        public Transform waitParent;     //等待提示的尺寸参照，为空时用当前界面的canvas
        public Transform waitParentEx;   //等待提示的尺寸参照，为空时用除了当前界面的根canvas
        public string waitDesc;          //等待提示的描述文字(原始字符串)，为空时使用s_getting的句子
        /// <summary>
        /// When true, AutoTimestampParam overwrites an existing timestamp with the current server
        /// time. The constructor leaves it false, so an existing timestamp is kept.
        /// </summary>
        public bool updateTimestamp;
        /// <summary>
        /// Set by UseGZipCompress together with the gz_compress=1 parameter.
        /// </summary>
        public bool zip;
        public bool isEncrypt;

        /// <summary>
        /// Static cache read by both Timezone and TimezoneOld. Each getter computes a value only
        /// while the cache is null or empty.
        /// </summary>
        private static string timezone;

        public static string Authorization
        {
            get
            {
                return string.Empty;
            }
        }
        public long UserId { get; protected set; }

        /// <summary>
        /// Takes the text between the first "(" and the next ")" of the local display name, so
        /// "(UTC+08:00) Beijing" gives "UTC+08:00". Without a "(" the whole display name is kept.
        /// </summary>
        private static string TimezoneOld
        {
            get
            {
                if (string.IsNullOrEmpty(timezone))
                {
                    timezone = TimeZoneInfo.Local.DisplayName;
                    int index = timezone.IndexOf("(");
                    if (index >= 0)
                    {
                        timezone = timezone.Substring(index + 1);
                        index = timezone.IndexOf(")");
                        if (index >= 0)
                        {
                            timezone = timezone.Substring(0, index);
                        }
                    }
                }
                return timezone;
            }
        }

        /// <summary>
        /// Sends only the whole-hour UTC offset at the current moment as text. UTC+8 gives "8",
        /// UTC-3 gives "-3", and UTC+5:30 gives "5" because Hours drops the minutes.
        /// </summary>
        private static string Timezone
        {
            get
            {
                if (string.IsNullOrEmpty(timezone))
                {
                    timezone = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours.ToString();
                    DebugLog.Orange("本地时区 => UTC：" + timezone);
                }
                return timezone;
            }
        }

        /// <summary>
        /// Sets the defaults every request starts from. A subclass constructor body runs after this
        /// one, so its assignments to api, timeout, repeat and the rest take effect.
        /// </summary>
        public HttpRequest(delegate_OnResult _OnResult)
        {
            OnResult = _OnResult;
            Params = new List<KeyValuePair<string, object>>();
            needToken = true;
            isUnique = true;
            repeat = 1;
            repeatSpace = 1;
            failType = 0;
            timeout = defTimeOut;
            failDesc = "fail";
            delayReq = 0;
            needLog = 2;
            CallOnceWhenError = false;
            UserId = 0;
            doWithNoToken = true;
            useRawData = false;
            isEncrypt = false;
        }

        /// <summary>
        /// The flag and the gz_compress=1 parameter go together; because the parameter is in
        /// Params, it is also signed.
        /// </summary>
        protected void UseGZipCompress()
        {
            zip = true;
            AddParam("gz_compress", 1);
        }

        protected void UseEncrypt()
        {
            isEncrypt = true;
            useRawData = true;
        }

        /// <summary>
        /// Its text is placed before the Application.systemLanguage enum name to build the language
        /// field.
        /// </summary>
        private static string languagePrefix="乱影";

        /// <summary>
        /// 现在的登录服务器API自带了渠道id，不需要自己上传。
        /// </summary>
        /// <param name="distinct_id"></param>
        protected void AddLoginParams(string distinct_id)
        {
			AddParam("timezone", Timezone);
            AddParam("language", languagePrefix + Application.systemLanguage);
            AddParam("distinct_id", distinct_id);
        }

        /// <summary>
        /// 添加一个Post的字段
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddParam(string key, object value)
        {
            // Duplicate keys are not merged: both entries are signed, and in GenPostJsonData the
            // later value replaces the earlier one.
            Params.Add(new KeyValuePair<string, object>(key, value));
        }

        /// <summary>
        /// 添加一个二进制的POST数据，只有WWWForm方式才支持
        /// </summary>
        /// <param name="_data"></param>
        public void AddFile(byte[] _data)
        {
            // Only one attachment is held, so a second call replaces the first. GenWWWForm and
            // SetBestHTTPFields send it as field "file"; it is left out of JSON and GET bodies and
            // out of the signature.
            fileData = _data;
        }

        /// <summary>
        /// 对所有POST内容进行签名，以便后面使用
        /// </summary>
        public void GenSignature()
        {
            // Sorting in place makes the signature independent of the order of AddParam calls, so
            // name then charge_id signs as "charge_id=..&name=..&timestamp=..". Params[0] below
            // needs at least one entry, which the Gen* callers ensure by adding the timestamp
            // first.
            Params.Sort((l, r) => string.Compare(l.Key, r.Key));
            StringBuilder sb = new StringBuilder();

            // For GET, "&" inside a value whose key contains "picture" becomes "%26", the same
            // escape GenGetParams applies when writing the query.
            if (isGet)
            {
                //如果是Url中带了Schema的资源图片，替换里面重复的参数导致签名错误
                if (Params[0].Key.Contains("picture"))
                {
                    sb.Append(Params[0].Key + "=" + Params[0].Value.ToString().Replace("&", "%26"));
                }
                else
                {
                    sb.Append(Params[0].Key + "=" + Params[0].Value.ToString());
                }
            }
            else
            {
                sb.Append(Params[0].Key + "=" + Params[0].Value.ToString());
            }

            // From the second sorted entry on, entries keyed "file" are left out of the signed
            // text.
            for (int i = 1; i < Params.Count; i++)
            {
                if (Params[i].Key != "file")
                {
                    if (isGet)
                    {
                        //如果是Url中带了Schema的资源图片，替换里面重复的参数导致签名错误
                        if (Params[i].Key.Contains("picture"))
                        {
                            sb.Append("&" + Params[i].Key + "=" + Params[i].Value.ToString().Replace("&", "%26"));
                        }
                        else
                        {
                            sb.Append("&" + Params[i].Key + "=" + Params[i].Value.ToString());
                        }
                    }
                    else
                    {
                        sb.Append("&" + Params[i].Key + "=" + Params[i].Value.ToString());
                    }
                }
            }
            // The key is appended after the joined pairs, e.g. "a=1&timestamp=9" + authKey, and
            // the lowercase SHA-1 hex of that string is sent; Authorization is only put in front
            // when it is non-empty and needToken is set.
            if (string.IsNullOrEmpty(Authorization) || !needToken)
            {
                signature = sb.ToString() + FunctionDefine.Instance.authKey;
            }
            else
            {
                signature = Authorization + sb.ToString() + FunctionDefine.Instance.authKey;
            }
            // Hash returns uppercase hex; lowering it gives the form stored in signatured and
            // sent.
            signatured = Hash(signature).ToLower();
        	if (needLog>0) DebugLog.Log("<color=#00C4FDFF>【Request " + api + "】</color>");
        }

        /// <summary>
        /// 传输加密接口签名方式
        /// </summary>
        /// <param name="jsonData"></param>
        /// <returns></returns>
        public string GenEncryptSignature(JsonData jsonData)
        {
            StringBuilder sb = new StringBuilder();

            // Only the encrypted and timestamp members are signed, e.g.
            // "encrypted=abc&timestamp=9" plus authKey, so jsonData must hold both members.
            sb.Append(string.Format("encrypted={0}&timestamp={1}", jsonData["encrypted"], jsonData["timestamp"]));
            if (string.IsNullOrEmpty(Authorization) || !needToken)
            {
                encryptSignature = sb.ToString() + FunctionDefine.Instance.authKey;
            }
            else
            {
                encryptSignature = Authorization + sb.ToString() + FunctionDefine.Instance.authKey;
            }
            encryptSignatured = Hash(encryptSignature).ToLower();
            if (needLog > 0) DebugLog.Log("<color=#00C4FDFF>【Request " + api + "】EncryptSignature");
            return encryptSignatured;
        }

        /// <summary>
        /// The first timestamp entry found is refreshed only when updateTimestamp is true; if none
        /// exists, the current server seconds are appended. Every Gen* method calls this, so later
        /// builds reuse the timestamp the first build added.
        /// </summary>
        void AutoTimestampParam()
        {
            for (int i = 0; i < Params.Count; i++)
            {
                if (Params[i].Key == "timestamp")
                {
                    if (updateTimestamp)
                    {
                        Params[i] = new KeyValuePair<string, object>("timestamp", ServerTimeTool.ServerTimeSpanSecondsInt32);
                    }
                    return;
                }
            }

            AddParam("timestamp", ServerTimeTool.ServerTimeSpanSecondsInt32);
        }

        /// <summary>
        /// Pins a caller-chosen timestamp. With updateTimestamp false, AutoTimestampParam finds it
        /// and keeps it, so every later build signs the same value.
        /// </summary>
        public void SetNotUpdateTimestamp(int _timestamp)
        {
            updateTimestamp = false;
            Params.Add(new KeyValuePair<string, object>("timestamp", _timestamp));
        }

        /// <summary>
        /// S1算法
        /// </summary>
        /// <param name="myStr"></param>
        /// <returns></returns>
        public static string Hash(string myStr)
        {
            // BitConverter yields "AB-CD-..." pairs; removing the dashes leaves 40 uppercase hex
            // characters for SHA-1's 20 bytes.
            HashAlgorithm hashAlgorithm = new SHA1CryptoServiceProvider();
            byte[] bytes = Encoding.UTF8.GetBytes(myStr);
            return BitConverter.ToString(hashAlgorithm.ComputeHash(bytes)).Replace("-", "");
        }
        
        /// <summary>
        /// 产生一个WWWForm编码，编码好Post过去的字段；如果传过了附件，在这里加上附件的字段
        /// </summary>
        /// <returns></returns>
        public WWWForm GenWWWForm()
        {
            // The timestamp goes in before the loop so that it is both a form field and part of
            // the signed text.
            AutoTimestampParam();
            WWWForm form = new WWWForm();
            KeyValuePair<string, object> pair;
            for (int i = 0; i < Params.Count; i++)
            {
                pair = Params[i];
                if (string.IsNullOrEmpty(pair.Key))
                {
                    Debug.LogError("HttpRequest WWWForm 错误 api=" + api + " error:Key=null");
                }
                else if (pair.Value == null)
                {
                    Debug.LogError("HttpRequest WWWForm 错误 api=" + api + " error:Value=null");
                }
                else if (pair.Value.GetType() == typeof(int) ||
                         pair.Value.GetType() == typeof(byte) ||
                         pair.Value.GetType() == typeof(uint) ||
                         pair.Value.GetType() == typeof(long) ||
                         pair.Value.GetType() == typeof(ulong))
                {
                    // Sent as text, as AddField(int) would, so long and ulong values past the int range go too.
                    form.AddField(pair.Key, pair.Value.ToString());
                }
                else if (pair.Value.GetType() == typeof(string))
                {
                    form.AddField(pair.Key, pair.Value.ToString());
                }
                else
                {
                    // Values of any other type, such as double or bool, are logged and not added
                    // to the form.
                    Debug.LogError("Wrong WWWForm Field key=" + pair.Key);
                }
            }

            if (fileData != null)
            {
                form.AddBinaryData("file", fileData);
            }

            // Signing runs after the fields are written, so the form keeps insertion order while
            // Params ends up sorted.
            GenSignature();
            form.AddField(SignatureName, signatured);

            return form;
        }

        /// <summary>
        /// 填充一个BestHttp的Post包内容
        /// </summary>
        /// <param name="_req_"></param>
        public void SetBestHTTPFields(HTTPRequest _req_)
        {
            AutoTimestampParam();
            KeyValuePair<string, object> pair;
            for (int i = 0; i < Params.Count; i++)
            {
                pair = Params[i];
                if (string.IsNullOrEmpty(pair.Key))
                {
                    Debug.LogError("HttpRequest WWWForm 错误 api=" + api + " error:Key=null");
                }
                else if (pair.Value == null)
                {
                    Debug.LogError("HttpRequest WWWForm 错误 api=" + api + " error:Value=null");
                }
                else
                {
                    // Unlike GenWWWForm, every non-null value is sent through ToString, whatever
                    // its type.
                    _req_.AddField(pair.Key, pair.Value.ToString());
                }
            }
            if (fileData != null)
            {
                _req_.AddBinaryData("file", fileData);
            }
            GenSignature();
            _req_.AddField(SignatureName, signatured);
        }

        /// <summary>
        /// Reads the first timestamp entry without adding one. Before any Gen* call it falls back
        /// to the current server seconds, which are not stored.
        /// </summary>
        public int GetParamTimeStamp()
        {
            for (int i = 0; i < Params.Count; i++)
            {
                if (Params[i].Key == "timestamp")
                {
                    // Accepts the int that AutoTimestampParam stores or a numeric string; a value
                    // outside the int range throws.
                    return Convert.ToInt32(Params[i].Value);
                }
            }
            return ServerTimeTool.ServerTimeSpanSecondsInt32;
        }

        /// <summary>
        /// 产生一个POST（JSON格式）的内容
        /// </summary>
        /// <returns></returns>
        public byte[] GenPostByteData()
        {
            // UTF-8 bytes of the same JSON text GenPostJsonData returns, with the timestamp and
            // signature already added.
            return System.Text.Encoding.UTF8.GetBytes(GenPostJsonData());
        }

        /// <summary>
        /// 产生一个POST（JSON格式）的内容
        /// </summary>
        /// <returns></returns>
        public string GenPostJsonData()
        {
            AutoTimestampParam();
            JsonData json = new JsonData();
            for (int i = 0; i < Params.Count; i++)
            {
                KeyValuePair<string, object> pair = Params[i];
                if (string.IsNullOrEmpty(pair.Key))
                {
                    Debug.LogError("HttpRequest GenPostData 错误 api=" + api + " error:Key=null");
                }
                else if (pair.Value == null)
                {
                    Debug.LogError("HttpRequest GenPostData 错误 api=" + api + " error:Value=null");
                }
                else
                {
                    // Every value becomes a JSON string, so charge_id 5 is sent as "5", the same
                    // text that was signed.
                    json[pair.Key] = pair.Value.ToString();
                }
            }

            // The signature member is added after signing and is not part of the signed text.
            GenSignature();
            json[SignatureName] = signatured;
            return json.ToJson();
        }

        /// <summary>
        /// 到Get形式，返回整个w=..&  v=..&p=..使用字符串来接的签名
        /// </summary>
        /// <returns></returns>
        public string GenGetParams()
        {
            AutoTimestampParam();
            // Signing first sorts Params, so the query below lists the pairs in key order.
            GenSignature();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Params.Count; i++)
            {
                sb.Append("&" + Params[i].Key + "=" + Params[i].Value.ToString().Replace("&", "%26"));
            }
            // The signature leads, and every pair after it starts with "&", giving
            // "signature=x&a=1&timestamp=9".
            return "signature=" + signatured + sb.ToString();
        }

        /// <summary>
        /// 发送一个POST请求
        /// </summary>
        public void Post()
        {
			// Passes the whole request object, including OnResult and the retry and timeout
			// fields, to BestHTTPManager.
			BestHTTPManager.Post(this);
        }

        /// <summary>
        /// 发送一个Get请求
        /// </summary>
        public void Get()
        {
			// Hands the object to BestHTTPManager.Get in the same way.
			BestHTTPManager.Get(this);
        }
    }
}
