namespace GoogleMobileAds.Common
{
    /// Defines an interface over a specific platform's MobileAds.
    /// Note that this interface must be public so that an internal console app can
    /// be made for Unity4.x for mediation adapters.
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Initializes the Mobile Ads SDK with the passed appId.
        /// </summary>
        /// <param name="appId">Admob account appId found on their site.</param>
        void Initialize(string appId);
    }
}
