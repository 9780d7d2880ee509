// Stands in for Firebase Cloud Messaging, Instance ID and Analytics for Android: the device's token,
// the services that receive it and pushes, and analytics events printed one line each.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        // This device's registration token.
        public string Token { get; } = System.Guid.NewGuid().ToString("N");
    }

    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh()
        {
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        public class Notification : Java.Lang.Object
        {
            public string Body { get; internal set; }
        }

        readonly Notification notification;

        internal RemoteMessage(string from, IDictionary<string, string> data, Notification notification)
        {
            (From, Data, this.notification) = (from, data, notification);
        }

        public string From { get; }

        public IDictionary<string, string> Data { get; }

        public Notification GetNotification()
        {
            return notification;
        }
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        public static FirebaseAnalytics GetInstance(Context context)
        {
            return instance;
        }

        public void LogEvent(string name, Bundle parameters)
        {
            // LogEvent only prints the event name and its bundle, unlike Firebase Analytics, which
            // records the event and uploads it later.
            System.Console.Out.WriteLine("Analytics: " + name + " " + (parameters?.ToString() ?? "{}"));
        }

        public void SetUserId(string id)
        {
            System.Console.Out.WriteLine("Analytics: user id " + id);
        }
    }
}
