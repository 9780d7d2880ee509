// Stands in for Android.Gms.Common of Google Play services: the availability check (the device has Play services).
namespace Android.Gms.Common
{
    /// <summary>
    /// Reports Play services as available for any context; error codes map to fixed strings.
    /// </summary>
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Android.Content.Context context)
        {
            return ConnectionResult.Success;
        }

        public bool IsUserResolvableError(int errorCode)
        {
            return errorCode == ConnectionResult.ServiceMissing;
        }

        public string GetErrorString(int errorCode)
        {
            return errorCode == ConnectionResult.Success ? "SUCCESS" : "SERVICE_MISSING";
        }
    }
}
