/*
 * Fetches a token for a KYC level from "kyc/token"; the reply parses as KYCTokenResponse.
 */
using System;

namespace NetWork
{
    /// <summary>
    /// KYC获取TOKEN请求
    /// </summary>
    [Serializable]
    public class KYCTokenRequest : HttpRequest
    {
        public KYCTokenRequest(string kycLevel, delegate_OnResult _OnResult) : base(_OnResult)
        {
            api = "kyc/token";
            AddParam("kyc_level", kycLevel);
        }
    }
}
