/*
 * Gathers fixed settings: the notification hub name and connection string, local file paths under
 * the personal documents folder, and the web API addresses. It also holds the hub subscription
 * tags and the push template bodies for Android and iOS.
 */
using System;
using System.IO;
using Xamarin.Essentials;

namespace App2_2019
{
    public static class AppConstants
    {
        // Azure
        public static string DebugTag { get; set; } = "Telbelor App Notify";
        public static string NotificationHubName {get { return "TelbelorAppNotificationHub"; } }
        public static string ListenConnectionString { get { return "Endpoint=sb://notifications.servicebus.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<listen-shared-access-key>"; } }
        /// <summary>
        /// Returns the same string as ListenConnectionString.
        /// </summary>
        public static string HubAccessSignature { get { return ListenConnectionString; } }
        /// <summary>
        /// File paths are recomputed on each read.
        /// </summary>
        public static string HubRegistrationInfoFile { get => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "HubRegistrationInfo2.txt"); }
        public static string CartInfoFile { get => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "CartInfo.txt"); }


        public static string BaseApiUrl { get { return "https://ws.store.example:9092/"; } }
        public static string ApiImagesUrl { get { return "https://ws.store.example:9092/Images/"; } }

        /// <summary>
        /// Evaluated on each use, so it reflects login state at that moment.
        /// </summary>
        public static string[] SubscriptionTags { get => new string[] { App.Instance.IsAuthenticated ? $"userId:{App.Instance.UserInfo.UserId}" : "default" }; }

        /// <summary>
        /// The $(…) placeholders are template parameters filled with each notification's title,
        /// message and URL. FCM puts them under data, while APN puts title and body under aps.alert
        /// and places url beside aps.
        /// </summary>
        public static string FCMTemplateBody { get; set; } =
                        "{\"data\":{\"title\":\"$(titleParam)\",\"message\":\"$(messageParam)\",\"url\":\"$(urlParam)\"}}";

        public static string APNTemplateBody { get; set; } =
                        "{\"aps\":{\"alert\":{\"title\":\"$(titleParam)\",\"body\":\"$(messageParam)\"},\"url\":\"$(urlParam)\"}}";

    }

}
