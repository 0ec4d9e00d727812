/*
 * Enumerates three gender values: Unknown, Male and Female.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female,
    }
}
