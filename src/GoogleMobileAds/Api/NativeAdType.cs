namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Sole member, so default(NativeAdType) is CustomTemplate.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Custom native ad type from Ad Exchange.
        /// </summary>
        CustomTemplate
    }
}
