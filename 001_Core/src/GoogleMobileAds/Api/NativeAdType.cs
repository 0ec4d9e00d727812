namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Types of native ads that can be requested through the Unity plugin.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Custom template ads.
        /// </summary>
        CustomTemplate,
    }
}
