using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Interface for providing mediation capabilities for AdLoader.
    public interface IAdLoaderClient
    {
        // Invoked when an ad failed to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Invoked when a custom native template ad is loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Loads an AdLoader.
        void LoadAd(AdRequest request);
    }
}
