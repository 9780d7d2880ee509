// Stands in for the Android parts of the plugins the head calls: Plugin.CurrentActivity, the
// permission-result hooks of Plugin.Permissions, Xamarin.Essentials and ZXing.Net.Mobile, the
// Android init of Xamarin.Forms.Maps and ZXing.Net.Mobile.Forms, and Toasts.Forms.Plugin.
// The stand-in devices grant permissions when asked, so no request waits for a result.
using Android.App;
using Android.Content;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }

        Context AppContext { get; }

        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        class CurrentActivityImplementation : ICurrentActivity
        {
            public Activity Activity { get; set; }

            public Context AppContext => Application.Context;

            /// <summary>
            /// This stub only stores the activity passed in. The plugin also follows later
            /// activities through lifecycle callbacks, but here Activity stays the one last given
            /// to Init.
            /// </summary>
            public void Init(Activity activity, Bundle bundle)
            {
                Activity = activity;
            }
        }
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// This does nothing in the stub, unlike Xamarin.Essentials, which keeps the activity so
        /// that later calls can use it.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}

namespace Xamarin
{
    public static class FormsMaps
    {
        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }
}

namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static void Init()
        {
        }
    }
}

namespace Toasts.Forms.Plugin.Droid
{
    public static class ToastNotification
    {
    }
}
