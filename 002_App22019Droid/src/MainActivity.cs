/*
 * Host activity for the Xamarin.Forms app. OnCreate initialises the plugins and Forms, gives the
 * notification manager the application context, and loads App with any url the launching intent
 * carries. Intents from AlarmReceiver or FirebaseService, at launch or through OnNewIntent, are
 * forwarded so that a url is opened and a message raises NotificationReceived. The activity also
 * creates the channel FirebaseService posts to, asks for location permission on start, and passes
 * permission and activity results on to the plugins and the Facebook callback manager.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.OS;
using Android.Runtime;
using Plugin.Permissions;
using Android;
using System.Net.Http.Headers;
using Plugin.CurrentActivity;
using Toasts.Forms.Plugin.Droid;
using Firebase.Iid;
using Firebase.Messaging;
using Android.Util;
using Xamarin.Forms;
using App2_2019.Models;
using Microsoft.Azure.NotificationHubs;
using App2_2019.ViewModels.Interfaces;
using System;
using Android.Support.V4.App;
using Xamarin.Forms.Platform.Android;
using Xamarin.Essentials;
using ZXing.Net.Mobile.Forms.Android;
using Xamarin.Facebook;

namespace App2_2019.Droid
{
    /// <summary>
    /// SingleTop means a notification tap while this activity is on top goes to OnNewIntent instead
    /// of creating a second activity.
    /// </summary>
    [Activity(
            Label = "RenmeNia",
            Icon = "@mipmap/icon",
            Theme = "@style/Theme.Splash",
            MainLauncher = false,
            ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
            ScreenOrientation = ScreenOrientation.Portrait,
            LaunchMode = LaunchMode.SingleTop)
            ]
    public class MainActivity : FormsAppCompatActivity
    {
        static internal readonly string CHANNEL_ID = "XamarinNotifyChannel";
        readonly string[] LocationPermissions = { Manifest.Permission.AccessCoarseLocation, Manifest.Permission.AccessFineLocation};

        /// <summary>
        /// Created in OnCreate; OnActivityResult forwards results to it, so it must exist before
        /// any result arrives.
        /// </summary>
        public static ICallbackManager CallbackManager;
        public static AlarmManager AlarmManager;
        public const string TAG = "MainActivity";

        /// <summary>
        /// Request code sent with the location permission request; OnRequestPermissionsResult
        /// receives results carrying this value.
        /// </summary>
        const int RequestLocationId = 0;
        protected override void OnStart()
        {
            base.OnStart();
            // Runtime permissions exist from API 23 on. Only the fine-location check decides, yet
            // both coarse and fine are requested, and the request repeats on every start until it
            // is granted.
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                if (CheckSelfPermission(Manifest.Permission.AccessFineLocation) != Permission.Granted)
                {
                    RequestPermissions(LocationPermissions, RequestLocationId);
                }
            }
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Both layouts are set before base.OnCreate, which uses them to build the tab bar and
            // toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            CallbackManager = CallbackManagerFactory.Create();

            AlarmManager = (AlarmManager)GetSystemService(Context.AlarmService);

            // Replaces the splash theme declared on the activity before the base class creates its
            // views.
            SetTheme(Resource.Style.MainTheme);
            base.OnCreate(savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            CrossCurrentActivity.Current.Activity = this;

            // The flags must be set before Forms.Init for them to take effect.
            Forms.SetFlags("Shell_Experimental", "Visual_Experimental", "CollectionView_Experimental", "UseLegacyRenderers", "IndicatorView_Experimental", "CarouselView_Experimental");
            Xamarin.FormsMaps.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);
            Xamarin.Forms.FormsMaterial.Init(this, savedInstanceState);
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            Xamarin.FormsMaps.Init(this, savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            (DependencyService.Get<INotificationManager>() as AndroidNotificationManager).SetContext(this.ApplicationContext);
            // This runs before LoadApplication, so on first launch App.Instance may still be null.
            // In that case the url is not opened here and is passed to the App constructor below
            // instead.
            CreateNotificationFromIntent(Intent);

            // An empty string is passed when the intent has no url extra.
            var app = Intent.Extras !=null &&  !string.IsNullOrWhiteSpace(Intent.Extras.GetString("url"))
                ? new App(Intent.Extras.GetString("url"))
                : new App("");
            LoadApplication(app);
            IsPlayServiceAvailable();

            CreateNotificationChannel();
        }

        /// <summary>
        /// Returns true only when Google Play Services is ready. A user-resolvable error is only
        /// logged; any other error also finishes the activity. OnCreate ignores the returned value.
        /// </summary>
        private bool IsPlayServiceAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    Log.Debug(TAG, GoogleApiAvailability.Instance.GetErrorString(resultCode));
                else
                {
                    Log.Debug(TAG, "This device is not supported");
                    Finish();
                }
                return false;
            }
            else
            {
                Log.Debug(TAG, "Google Play Services is available.");
                return true;
            }
        }

        void CreateNotificationChannel()
        {
            // Channels exist only from API 26 on. Creating a channel with an existing id again
            // does not add a second channel.
            if ((int)Build.VERSION.SdkInt < 26)
            {
                return;
            }

            var channelName = CHANNEL_ID;
            var channelDescription = string.Empty;
            var channel = new NotificationChannel(CHANNEL_ID, channelName, NotificationImportance.Default)
            {
                Description = channelDescription
            };

            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }
        /// <summary>
        /// Does not call the base method or SetIntent; the new intent's extras go straight to
        /// CreateNotificationFromIntent.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            CreateNotificationFromIntent(intent);
        }

        void CreateNotificationFromIntent(Intent intent)
        {
            
            // Intents without extras are skipped. The url is opened only once App exists. A
            // non-blank message raises NotificationReceived together with its title, which may be
            // null.
            if (intent?.Extras != null)
            {
                string title = intent.Extras.GetString("title");
                string messageBody = intent.Extras.GetString("message");
                var url = intent.Extras.GetString("url");
                if (!string.IsNullOrWhiteSpace(url) && App.Instance!=null)
                {
                    UrlHandler.OpenUrlAsync(url);
                }
                if (!string.IsNullOrWhiteSpace(messageBody))
                {
                    DependencyService.Get<INotificationManager>().ReceiveNotification(title, messageBody);
                }
            }
        }

        /// <summary>
        /// Each helper receives every result, so Essentials, ZXing and the Permissions plugin can
        /// each finish their own pending requests.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Passes results to the Facebook SDK callback manager, converting resultCode to the
            // int its API takes.
            CallbackManager.OnActivityResult(requestCode, Convert.ToInt32(resultCode), data);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
