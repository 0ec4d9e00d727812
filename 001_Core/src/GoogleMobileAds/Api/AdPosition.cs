/*
 * Enumerates where an ad is anchored on screen: edges, corners or center.
 */
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    { 
		Top,
		Bottom,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
		Center
	}
}
