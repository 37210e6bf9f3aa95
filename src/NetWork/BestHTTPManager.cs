/*
 * Sends API calls over BestHTTP from a singleton MonoBehaviour, running each attempt as a
 * coroutine. Static Post and Get act only when the task has doWithNoToken set. The instance then
 * blocks a second in-flight call to the same api name, builds a GET, raw JSON or form POST, adds
 * the shared headers and sends it. On completion the waiting UI is hidden and DoResponse frees the
 * api, turns the reply into a Response and calls task.OnResult. If DoResponse returns false and
 * attempts remain, DoRequest sends again after repeatSpace. _Awake and Start fill the static
 * headers and base URL, so both must run before the first request.
 */
using BestHTTP;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace NetWork
{
    /// <summary>
    /// http 接口
    /// </summary>
    public class BestHTTPManager : InstanceMonoBase<BestHTTPManager>
    {
        /// <summary>
        /// Base for every request URI; the api name is appended after a slash.
        /// </summary>
        private static string GSAPIURL;
        /// <summary>
        /// Name/value pairs: index 0 is the header name and index 1 its value.
        /// </summary>
        private static string[][] headers;

        /// <summary>
        /// api控制
        /// </summary>
        private static HashSet<string> uniqueAPIs = new HashSet<string>();
        private static HashSet<string> ignorePopupNoticeAPIs = new HashSet<string>() { "rank/info", "history/match" };
        /// <summary>
        /// For code C1128, only the apis listed here go on to logging and OnResult; all other apis
        /// stop silently.
        /// </summary>
        private static HashSet<string> callbackPopupNoticeAPIs = new HashSet<string>() { "game/start" };
        /// <summary>
        /// Replies for these apis return right after the in-flight guard is released, with no
        /// OnResult call and no retry.
        /// </summary>
        private static HashSet<string> noHandleResponseAPIs = new HashSet<string>() { "client/report" };

        protected override void _Awake()
        {
            // Built once and sent on every request by SetDefHeaders, so values reflect the running
            // build and platform.
            headers = new string[][]
            {
            new string[] {"UnityVer", Application.unityVersion},
            new string[] {"AppVer", Application.version},
            new string[] {"AppPlatform", Application.platform.ToString()}
            };
        }

        void Start()
        {
            // Request builds every URI from this, so it must be set before any task is sent.
            GSAPIURL = $"{FunctionDefine.Instance.payCenterUrl}/api";
        }
        /// <summary>
        /// Tests and claims the guard in one step: false means the api was free and is now marked
        /// busy. The key is the api name alone, so a second call with other parameters is dropped
        /// with no callback until DoResponse frees it.
        /// </summary>
        bool IsUniqued(HttpRequest task)
        {
            if (uniqueAPIs.Contains(task.api))
            {
                return true;
            }
            uniqueAPIs.Add(task.api);
            return false;
        }

        /// <summary>
        /// 请求对象
        /// </summary>
        /// <param name="task"></param>
        private void _Post(HttpRequest task)
        {
            if (IsUniqued(task))
            {
                return;
            }

            StartCoroutine(Request(task));
        }

        private void _Get(HttpRequest task)
        {
            if (IsUniqued(task))
            {
                return;
            }
            // Set on the task itself so that Request, and any retry of it, takes the query-string
            // branch.
            task.isGet = true;
            StartCoroutine(Request(task));
        }

        public static void SetDefHeaders(BestHTTP.HTTPRequest www)
        {
            // headers is filled in _Awake, so this needs that step to have run.
            for (int i = 0; i < headers.Length; i++)
            {
                www.SetHeader(headers[i][0], headers[i][1]);
            }
        }

        void ShowWaittingUI(HttpRequest task)
        {
            // waitParentEx wins over waitName; with neither set no UI is shown. HideWaittingUI
            // uses the same order so each show is matched by its hide.
            if (task.waitParentEx != null)
            {
                WaittingUI.Instance.Show(task.waitParentEx, task.waitDesc);
            }
            else if (!string.IsNullOrEmpty(task.waitName))
            {
                WaittingUI.Instance.Show(task.waitName, task.waitParent, task.waitDesc);
            }
        }
        void HideWaittingUI(HttpRequest task)
        {
            if (task.waitParentEx != null)
            {
                WaittingUI.Instance.Hide(task.waitParentEx.name);
            }
            else if (!string.IsNullOrEmpty(task.waitName))
            {
                WaittingUI.Instance.Hide(task.waitName);
            }
        }

        void OnRequestFinished(HttpRequest task, BestHTTP.HTTPRequest _req_, BestHTTP.HTTPResponse _resp_)
        {
            // Hidden before handling; a retry shows it again from DoRequest.
            HideWaittingUI(task);

            if (DoResponse(task, _req_, _resp_) == false)
            {
                // Retries only after DoResponse returns false, which covers transport failures and
                // the abort, parse, decompress and HTTP-error codes. Example: repeat 3 gives
                // attempts leaving 2, 1, 0, so three sends at most.
                if (task.repeat > 0 && task.doWithNoToken)
                {
                    StartCoroutine(DoRequest(task));
                }
            }
        }

        IEnumerator DoRequest(HttpRequest task)
        {
            ShowWaittingUI(task);
            // DoResponse has already removed the api, so it is re-added here directly; new Post or
            // Get calls for it stay blocked through the repeatSpace wait.
            uniqueAPIs.Add(task.api);
            if (task.repeatSpace > 0)
                yield return new UnityEngine.WaitForSeconds(task.repeatSpace);
            StartCoroutine(Request(task));
        }

        IEnumerator Request(HttpRequest task)
        {
            // Applies on every attempt, retries included, on top of any repeatSpace wait.
            if (task.delayReq > 0)
                yield return new UnityEngine.WaitForSeconds(task.delayReq);

            // Decremented before sending, so repeat counts the attempts left after this one;
            // DoResponse treats repeat <= 0 as the last attempt.
            task.repeat--;

            BestHTTP.HTTPRequest request;

            if (task.isGet)
            {
                request = new BestHTTP.HTTPRequest(new Uri($"{GSAPIURL}/{task.api}?{task.GenGetParams()}"), BestHTTP.HTTPMethods.Get, (_req_, _resp_) => { OnRequestFinished(task, _req_, _resp_); });
            }
            else if (task.useRawData)
            {
                request = new BestHTTP.HTTPRequest(new Uri($"{GSAPIURL}/{task.api}"), BestHTTP.HTTPMethods.Post, (_req_, _resp_) => { OnRequestFinished(task, _req_, _resp_); });
                // The JSON body comes from CheckUseEncryptData, encrypted or plain.
                request.SetHeader("Content-Type", "application/json");
                request.RawData = CheckUseEncryptData(task);
            }
            else
            {
                request = new BestHTTP.HTTPRequest(new Uri($"{GSAPIURL}/{task.api}"), BestHTTP.HTTPMethods.Post, (_req_, _resp_) => { OnRequestFinished(task, _req_, _resp_); });
                // The task writes its own form fields onto the request.
                task.SetBestHTTPFields(request);
            }

            // task.timeout is read as seconds.
            request.Timeout = TimeSpan.FromSeconds(task.timeout);
            SetDefHeaders(request);
            request.Send();

            ShowWaittingUI(task);
        }

        byte[] CheckUseEncryptData(HttpRequest task)
        {
            byte[] data = task.GenPostByteData();
            // Encrypts only when the global switch and the task flag are both on; otherwise the
            // body is sent as generated.
            if (FunctionDefine.Instance.isOpenMessageEncrypt && task.isEncrypt)
            {
                var encryptedData = new JsonData();

                string encryptedJson = HelperFuncs.ZipCompress(AESUtils.AESEncrypt(FunctionDefine.Instance.messageEncryptKey, data));
                encryptedData["encrypted"] = encryptedJson;
                encryptedData["timestamp"] = task.GetParamTimeStamp();
                // The signature is computed over the object holding encrypted and timestamp but
                // not yet signature, so these three steps must keep this order.
                encryptedData["signature"] = task.GenEncryptSignature(encryptedData);

                string jsonString = encryptedData.ToJson();
                data = Encoding.UTF8.GetBytes(jsonString);
            }
            return data;
        }
        public void _SendClientLogError(string _info, bool ta = true)
        {
            // Only writes a warning to the log.
            DebugLog.LogWarning(_info);
        }

        private bool DoResponse(HttpRequest task, BestHTTP.HTTPRequest _req_, BestHTTP.HTTPResponse _resp_)
        {
            // Freed first, so every completion releases the api, including the early returns
            // below.
            uniqueAPIs.Remove(task.api);

            if (noHandleResponseAPIs.Contains(task.api))
            {
                return true;
            }

            // Finished means a reply arrived, whatever its status; other states are request
            // failures handled in the else branch.
            if (_req_.State == BestHTTP.HTTPRequestStates.Finished)
            {
                Response response = null;
                string text = "";
                if (_resp_.IsSuccess)
                {
                    text = _resp_.DataAsText;

                    if (task.zip)
                    {
                        // A body with no '{' is taken as compressed; any body containing a brace
                        // is parsed as plain JSON.
                        if (!text.Contains("{"))
                        {
                            text = HelperFuncs.ZipDecompress(text);
                        }
                    }

                    // 输出原始返回信息
                    if (task.needLog > 0)
                    {
                        DebugLog.Log(string.Concat(new string[] { "<color=#8D6DFFFF>【Response ", task.api, "】</color> \njson text start ----------------------------------------------------------------\n", text, "\njson text end ----------------------------------------------------------------" }));
                    }

                    // Empty text, for instance after decompressing, is reported as C100001.
                    if (string.IsNullOrEmpty(text))
                    {
                        response = new Response() { code = ERROR_CODE.C100001, error = $"[{task.api}]: error=解压 http text failed" };
                    }
                    else
                    {
                        response = ResponseParser.ToObjectEx(task.api, text);
                        if (response == null)
                        {
                            // A body that ResponseParser cannot turn into a Response becomes
                            // C100003.
                            response = new Response() { code = ERROR_CODE.C100003, error = $"[{task.api}]" };
                        }
                    }
                }
                else
                {
                    response = new Response() { code = ERROR_CODE.C100002, error = $"[{task.api}]: error={BestHTTP.HTTPHelper.ToHTTPResponseErrorString(_resp_)}" };
                }
                if (response.code != ERROR_CODE.C100000
                    && response.code != ERROR_CODE.C100003
                    && response.code != ERROR_CODE.C100001)//DataHandler中已处理,免得报到napi
                {
                    _SendClientLogError(response.error);
                }

                //拦截通用逻辑
                {
                    // C1000 and C1099 only log here and then fall through to the final OnResult
                    // call.
                    if (response.code == ERROR_CODE.C1000)//服务器错误
                    {
                        _SendClientLogError(string.Format("服务器错误：code={0} api={1} json={2}", ERROR_CODE.C1000, task.api, text));
                    }
                    else if (response.code == ERROR_CODE.C1099)//签名错误
                    {
                        Debug.LogError(string.Format("签名错误：code={0} api={1} json={2}", ERROR_CODE.C1099, task.api, text));
                    }
                    else if (response.code == ERROR_CODE.C1100)//AppVer 参数校验失败
                    {
                        // Codes that return true in this chain end handling with no OnResult call
                        // and no retry.
                        return true;
                    }
                    else if (response.code == ERROR_CODE.C1119) //服务器维护中，状态码，不给客户端弹窗处理，相关接口会有自己的屏蔽维护弹窗提示处理
                    {
                        return true;
                    }
                    else if (response.code == ERROR_CODE.C1128) //特殊API有特殊的通用代码不需要给客户端弹窗处理
                    {
                        // For apis in callbackPopupNoticeAPIs, C1128 falls through to logging and
                        // OnResult.
                        if (!callbackPopupNoticeAPIs.Contains(task.api))
                        {
                            return true;
                        }

                    }
                    else if (response.code == ERROR_CODE.C1129) //请求太快暂时不弹窗
                    {
                        return true;
                    }
                    else if (response.code == ERROR_CODE.C1200   //验证错误
                      || response.code == ERROR_CODE.C1203)//游戏签名验证错误
                    {
                        return true;
                    }
                    else if (response.code == ERROR_CODE.C1204)//游戏签名验证重放错误
                    {
                        return true;
                    }
                    else if (response.code == ERROR_CODE.C100000//Request被Abort
                        || response.code == ERROR_CODE.C100003//Json解析错误
                        || response.code == ERROR_CODE.C100001//解压缩错误
                        || response.code == ERROR_CODE.C100002) //网络丢包，其他http请求失败
                    {
                        if (ERROR_CODE.C100003 != response.code)
                        {
                            _SendClientLogError(response.error);
                        }

                        // With CallOnceWhenError, only the last attempt reports. Example: repeat
                        // 2, the first send leaves 1 and stays silent, the retry leaves 0 and
                        // calls OnResult.
                        if (task.CallOnceWhenError)
                        {
                            if (task.repeat <= 0)
                                task.OnResult?.Invoke(response);
                        }
                        else
                            task.OnResult?.Invoke(response);


                        // false makes OnRequestFinished retry if attempts remain.
                        return false;
                    }
                    else if (response.code == ERROR_CODE.C1130) 
                    {
                        return true;
                    }
                }

                // Any code other than CommonErrorCode is logged together with the raw text.
                if (response.code != HttpRespCode.CommonErrorCode)
                {
                    DebugLog.Log(string.Format("{0} BestHTTP.HTTPRequest Success! but srever api={1} code={2} message={3} error={4}{5}\njson text start ----------------------------------------------------------------\n{6}\njson text end ----------------------------------------------------------------", new object[]
                    {
                        "<color=orange>",
                        task.api,
                        response.code,
                        response.message,
                        response.error,
                        "</color>",
                        text
                    }));
                }


                task.OnResult?.Invoke(response);
                // A handled reply, success included, ends the cycle; only the failures above retry.
                return true;
            }
            else
            {
                // No reply arrived; the Response code carries the request state negated, and the
                // error carries BestHTTP's description.
                string message = BestHTTP.HTTPHelper.ToRequestErrorString(_req_);
                DebugLog.LogWarning(" BestHTTP.HTTPRequest fail: api=【" + task.api + "】, error=" + message);

                if (task.CallOnceWhenError)
                {
                    if (task.repeat <= 0)
                        task.OnResult?.Invoke(new Response() { code = -(int)_req_.State, error = message });
                }
                else
                    task.OnResult?.Invoke(new Response() { code = -(int)_req_.State, error = message });

                return false;
            }
        }

        public static void Post(HttpRequest task)
        {
            // Tasks without doWithNoToken, or calls made while Instance is null, are dropped with
            // no callback.
            if (task.doWithNoToken)
            {
                Instance?._Post(task);
            }

        }
        public static void Get(HttpRequest task)
        {
            if (task.doWithNoToken)
            {
                Instance?._Get(task);
            }
        }
    }
}
