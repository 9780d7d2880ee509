/*
 * Handles each alarm broadcast scheduled by AndroidNotificationManager. It reads the title,
 * message and id extras and looks up the matching Alarm by NotificationId. If the alarm's end date
 * has passed, it cancels the repeating alarm and removes it from storage. It then posts a
 * notification that opens MainActivity with the same extras. The notification channel and the
 * manager field are set up the first time an instance handles a broadcast.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.App;
using Android.OS;
using App2_2019.Droid;
using System.Linq;
using App2_2019.Models;

namespace App2_2019.Droid
{

    [BroadcastReceiver]
    public class AlarmReceiver : BroadcastReceiver
    {
        const string channelId = "default";
        const string channelName = "Default";
        const string channelDescription = "The default channel for notifications.";

        /// <summary>
        /// The counter is shared by all instances and incremented before each Notify, so ids run 0,
        /// 1, 2 and earlier notifications stay visible instead of being replaced. It starts again
        /// from -1 whenever the process is recreated.
        /// </summary>
        static int messageId = -1;

        int pendingIntentId;

        bool channelInitialized = false;
        NotificationManager manager;

        public override void OnReceive(Context context, Intent intent)
        {
            string message = intent.GetStringExtra("message");
            string title = intent.GetStringExtra("title");
            // Defaults to 0 when the extra is missing. This is the alarm's NotificationId, and it
            // is also the request code of the content PendingIntent below.
            pendingIntentId = intent.GetIntExtra("id_alert", 0);

            var alarms = AppAlarm.GetAlarms();
            bool isInList = alarms.Any(x => x.NotificationId == pendingIntentId);

            /*
             * Valida si el fin del tiempo del alarm es para borrar la alarma
             * */
            if (isInList)
            {
                Alarm alarm = alarms.FirstOrDefault(x => x.NotificationId == pendingIntentId);
                // Alarms with undefined time are never removed here and keep repeating.
                if (!alarm.IsUndefinedTime)
                {
                    // The notification below is still posted for this final firing. Only later
                    // repeats are cancelled and the stored alarm is dropped.
                    if (DateTime.Now >= alarm.EndDate)
                    {
                        AndroidNotificationManager notificationManager = new AndroidNotificationManager();
                        notificationManager.SetContext(context);
                        notificationManager.DeleteNotification(alarm.NotificationId);
                        AppAlarm.RemoveAlarm(alarm);
                    }
                }
            }
            

            // CreateNotificationChannel also assigns manager, so it must run before Notify.
            if (!channelInitialized)
                CreateNotificationChannel();

            messageId++;
            // UpdateCurrent with the alarm id as request code makes every firing of one alarm
            // share one PendingIntent with refreshed extras, while different alarms keep separate
            // ones.
            var resultPendingIntent = PendingIntent.GetActivity(context, pendingIntentId, new Intent(context, typeof(MainActivity)).PutExtras(intent), PendingIntentFlags.UpdateCurrent);

            var notification = new NotificationCompat.Builder(context, channelId)
                .SetContentIntent(resultPendingIntent)
                .SetContentTitle(title) // Sets the title
                .SetContentText(message) // Sets the text
                .SetLargeIcon(BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.ic_alarm))
                .SetSmallIcon(Resource.Drawable.ic_alarm)
                .SetDefaults((int)NotificationDefaults.Sound | (int)NotificationDefaults.Vibrate)
                .Build();

            manager.Notify(messageId, notification);
        }

        void CreateNotificationChannel()
        {
            manager = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);

            if ((int)Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.O)
            {
                //O或以上才有通知渠道  
                var channelName = new Java.Lang.String(AlarmReceiver.channelName);

                //ImportanceDefault 设定通知优先级,通知在开启HeadsUp时才会悬浮,IMPORTANCE_DEFAULT、IMPORTANCE_MAX都可开启HeadsUp  
                var channel = new NotificationChannel(channelId, channelName, NotificationImportance.Default)
                {
                    Description = channelDescription//通知渠道描述.)  
                };

                manager.CreateNotificationChannel(channel);
            }

            channelInitialized = true;
        }
    }
}
