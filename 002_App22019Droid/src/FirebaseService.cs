/*
 * Firebase Cloud Messaging service that turns incoming pushes into local notifications and
 * registers new device tokens with Azure Notification Hubs. Pushes with a notification payload get
 * a fixed title and the payload body. Data-only pushes take title, message and url from the data
 * map. Tapping the notification opens MainActivity with the url as an extra. After registration,
 * the hub details are cached through App.Instance so PushNotificationRegister can update them
 * later.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Support.V4.App;
using Firebase.Messaging;
using WindowsAzure.Messaging;
using Android.Util;

namespace App2_2019.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseService : FirebaseMessagingService
    {
        const string TAG = "MyFirebaseMsgService";

        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Debug(TAG, "From: " + message.From);

            // Notification-payload messages usually reach this method only while the app is in the
            // foreground; in the background the system shows them itself.
            if (message.GetNotification() != null)
            {
                //These is how most messages will be received
                Log.Debug(TAG, "Notification Message Body: " + message.GetNotification().Body);
                this.SendNotification("Aviso", "reslease:"+ message.GetNotification().Body);
            }
            else
            {
                // A missing key yields the default KeyValuePair, whose Value is null. A push
                // without a url therefore passes null, which SendNotification treats like an empty
                // string.
                var title = message.Data.FirstOrDefault(x => x.Key == "title").Value;
                var body = message.Data.FirstOrDefault(x => x.Key == "message").Value;
                var url = message.Data.FirstOrDefault(x => x.Key == "url").Value;
                SendNotification(title, body, url);
            }
        }

        void SendNotification(string title, string messageBody, string url = "")
        {
            var intent = new Intent(this, typeof(MainActivity));
            // With MainActivity's SingleTop launch mode, ClearTop hands the intent to an existing
            // instance through OnNewIntent instead of starting a new one.
            intent.AddFlags(ActivityFlags.ClearTop);
            if (!string.IsNullOrWhiteSpace(url))
            {
                intent.PutExtra("url", url);
            }
            
            // Request code 0 with OneShot: this PendingIntent can be sent only once. UpdateCurrent
            // gives a pending one the url of this push.
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);
            // MainActivity creates this channel in OnCreate. From API 26 on, a notification for a
            // channel that does not exist is not shown.
            var notificationBuilder = new NotificationCompat.Builder(this, MainActivity.CHANNEL_ID)
                .SetContentTitle(title)
                .SetSmallIcon(Resource.Drawable.ic_notification)
                .SetContentText(messageBody)
                .SetAutoCancel(true)
                .SetShowWhen(false)
                .SetContentIntent(pendingIntent).AddAction(new NotificationCompat.Action(Resource.Drawable.ic_notification, "Abrir RenmeNia", pendingIntent));


            var bigTextStyle = new NotificationCompat.BigTextStyle();
            bigTextStyle.BigText(messageBody);
            notificationBuilder.SetStyle(bigTextStyle);
            var notificationManager = NotificationManager.FromContext(this);

            // Every push uses notification id 0, so each new one replaces the previous one on
            // screen.
            notificationManager.Notify(0, notificationBuilder.Build());
        }

        public override void OnNewToken(string token)
        {
            Log.Debug(TAG, "FCM token: " + token);
            // Called whenever Firebase issues a token, including the first one.
            SendRegistrationToServer(token);
        }

        void SendRegistrationToServer(string token)
        {
            try
            {
                // Register creates the native registration with the subscription tags. The
                // template registration then uses the PNS handle it returns together with the FCM
                // template body.
                var hub = new NotificationHub(AppConstants.NotificationHubName,
                                            AppConstants.ListenConnectionString, this.ApplicationContext);

                var hubRegistration = hub.Register(token, AppConstants.SubscriptionTags);

                string pnsHandle = hubRegistration.PNSHandle;

                hub.RegisterTemplate(pnsHandle, "defaultTemplate", AppConstants.FCMTemplateBody, AppConstants.SubscriptionTags);

                //Cache Hub for registration management
                App.Instance.SaveHubRegistrationInfo(new Models.HubRegistrationInfo()
                {
                    Token = token,
                    PNSHandle = hubRegistration.PNSHandle,
                    RegistrationId = hubRegistration.RegistrationId,
                    RegistrationUserId = App.Instance.UserInfo != null ? App.Instance.UserInfo.UserId : "",
                    Tags = AppConstants.SubscriptionTags,
                });
               
            }
            catch (System.Exception ex)
            {
                // Failures are only logged, and nothing is retried here.
                Log.Error(AppConstants.DebugTag, "Error registering device: " + ex.Message);
            }
        }
    }
}
