namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Single entry point; appId is its only input.
    /// </summary>
    public interface IMobileAdsClient
    {
        // Initialize the mobile ads client.
        void Initialize(string appId);
    }
}
