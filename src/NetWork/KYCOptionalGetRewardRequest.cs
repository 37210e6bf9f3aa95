/*
 * Claims the reward for a KYC level at "kyc/reward". Unlike the other KYC requests, it sets repeat
 * to 3 with a repeatSpace of 1.
 */
using System;

namespace NetWork
{
    /// <summary>
    /// KYC自选认证领取奖励请求
    /// </summary>
    [Serializable]
    public class KYCOptionalGetRewardRequest : HttpRequest
    {
        public KYCOptionalGetRewardRequest(string kycLevel, delegate_OnResult _OnResult) : base(_OnResult)
        {
            api = "kyc/reward";
            repeat = 3;
            repeatSpace = 1;
            AddParam("kyc_level", kycLevel);
        }
    }
}
