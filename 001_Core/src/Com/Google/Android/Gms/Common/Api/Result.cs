/*
 * Declares the contract for result objects that report a Status through getStatus.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Com.Google.Android.Gms.Common.Api.Status getStatus();
    }
}
