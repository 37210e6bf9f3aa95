/*
 * Submits a KYC level and an integer auth type to "kyc/submit"; ResponseParser parses the reply as
 * KYCCompleteResponse.
 */
using System;

namespace NetWork
{
    /// <summary>
    /// KYC完成认证请求
    /// </summary>
    [Serializable]
    public class KYCCompleteRequest : HttpRequest
    {
        public KYCCompleteRequest(string kycLevel, int authType, delegate_OnResult _OnResult) : base(_OnResult)
        {
            api = "kyc/submit";
            AddParam("kyc_level", kycLevel);
            AddParam("kyc_type", authType);
        }
    }
}
