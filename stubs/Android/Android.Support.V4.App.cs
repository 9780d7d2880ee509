// Stands in for Android.Support.V4.App.NotificationCompat of the Android support library: the notification builder.
using Android.App;
using Android.Content;
using Android.Graphics;

namespace Android.Support.V4.App
{
    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.AutoCancel = autoCancel;
                return this;
            }

            // Icons, sound, time and style change how a notification looks, not what it says.
            public Builder SetLargeIcon(Bitmap icon) => this;

            public Builder SetSmallIcon(int icon) => this;

            public Builder SetDefaults(int defaults) => this;

            public Builder SetShowWhen(bool show) => this;

            public Builder AddAction(Action action) => this;

            public Builder SetStyle(Style style) => this;

            /// <summary>
            /// Build hands back the one Notification this builder has filled in, so a second Build
            /// or a later setter changes the notification already built, unlike the support
            /// library, which makes a new Notification on each call.
            /// </summary>
            public Notification Build()
            {
                return notification;
            }
        }

        public class Action : Java.Lang.Object
        {
            /// <summary>
            /// The icon, title and intent are dropped here, whereas the support library keeps them
            /// on the action.
            /// </summary>
            public Action(int icon, string title, PendingIntent intent)
            {
            }
        }

        public abstract class Style : Java.Lang.Object
        {
        }

        public class BigTextStyle : Style
        {
            public BigTextStyle BigText(string text) => this;
        }
    }
}
