namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Enum describing the ad type of a <see cref="NativeAd"/> object.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// A custom native template ad.
        /// </summary>
        CustomTemplate,
    }
}
