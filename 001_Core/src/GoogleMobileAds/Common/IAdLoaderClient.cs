using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Client-side handling of AdLoader, which is responsible for loading native ads.
    public interface IAdLoaderClient
    {
        // Raised when an ad failed to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        // Raised when a custom native template ad is loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// The outcome arrives through one of the two events rather than a return value.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
