/*
 * Asks "kyc/info" about one KYC level, sending kyc_level plus the timestamp and signature that
 * HttpRequest adds.
 */
using System;

namespace NetWork
{
    /// <summary>
    /// KYC查询可选认证状态信息请求
    /// </summary>
    [Serializable]
    public class KYCOptionalInfoRequest : HttpRequest
    {
        public KYCOptionalInfoRequest(string kycLevel, delegate_OnResult _OnResult) : base(_OnResult)
        {
            api = "kyc/info";
            AddParam("kyc_level", kycLevel);
        }
    }
}
