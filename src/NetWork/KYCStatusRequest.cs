/*
 * Asks "kyc/status" about one KYC level with HttpRequest's default timeout and repeat; the reply
 * parses as KYCStatusResponse.
 */
using System;

namespace NetWork
{
    /// <summary>
    /// KYC轮询认证状态请求
    /// </summary>
    [Serializable]
    public class KYCStatusRequest : HttpRequest
    {
        public KYCStatusRequest(string kycLevel, delegate_OnResult _OnResult) : base(_OnResult)
        {
            api = "kyc/status";
            AddParam("kyc_level", kycLevel);
        }
    }
}
