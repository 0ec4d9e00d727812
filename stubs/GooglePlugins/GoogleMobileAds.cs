// Stand-in for the Google Mobile Ads plugin: only the types the project's ad interfaces name; no ad is ever loaded.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }
}
