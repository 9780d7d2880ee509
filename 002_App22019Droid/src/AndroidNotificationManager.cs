/*
 * Android implementation of INotificationManager, registered with the Xamarin.Forms
 * DependencyService. It schedules repeating alarm broadcasts for Alarm records, cancels them, and
 * raises NotificationReceived when the app is opened from a notification. SetContext must be
 * called before any other method, because all of them use the stored Context and the static
 * AlarmManager. ScheduleNotification packs the title, the interval text and the id into an intent
 * for AlarmReceiver, and enables AlarmBootReceiver so alarms come back after a reboot. The alarm's
 * NotificationId serves as the PendingIntent request code, which lets DeleteNotification rebuild a
 * matching intent and cancel it.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Firebase.Iid;
using Android.Util;
using Android.Support.V4.App;
using App2_2019.ViewModels.Interfaces;
using App2_2019.Models;
using Java.Util;

[assembly: Xamarin.Forms.Dependency(typeof(App2_2019.Droid.AndroidNotificationManager))]

namespace App2_2019.Droid
{
    public class AndroidNotificationManager:INotificationManager
    {
        const string channelId = "default";
        const string channelName = "Default";
        const string channelDescription = "The default channel for notifications.";

        public event EventHandler NotificationReceived;

        int pendingIntentId = 0;
        public const string TitleKey = "title";
        public const string MessageKey = "message";
        public const string IdKey = "id_alert";

        NotificationManager manager;
        /// <summary>
        /// The field is static, so the last SetContext call on any instance sets it for all of
        /// them.
        /// </summary>
        public static AlarmManager AlarmManager;
        Context Context;
        public void SetContext(Context context) =>
        (Context, AlarmManager) = ( context, (AlarmManager)context.GetSystemService(Context.AlarmService));

        /// <summary>
        /// Requires SetContext first, because CreateNotificationChannel reads Context.
        /// </summary>
        public void Initialize()
        {
            CreateNotificationChannel();
        }

        #region Alarms
        /*
        * Conviertir una fecha de C# a miliseconds
        **/
        public static long FirstReminder(DateTime startTime)
        {
            // Seconds are set to zero.
            Calendar calendar = Calendar.Instance;
            // Starts from the current instant in the device time zone and overwrites every field
            // down to seconds with the DateTime's values, whatever its Kind. Java months are
            // zero-based, so a DateTime in March (Month 3) is set as month 2.
            calendar.Set(CalendarField.Year, startTime.Year);
            calendar.Set(CalendarField.Month, startTime.Month - 1);
            calendar.Set(CalendarField.DayOfMonth, startTime.Day);
            calendar.Set(CalendarField.HourOfDay, startTime.Hour);
            calendar.Set(CalendarField.Minute, startTime.Minute);
            calendar.Set(CalendarField.Second, 0);
            // Milliseconds keep the value taken from Calendar.Instance, so the result can lie up
            // to one second after the whole minute.
            return calendar.TimeInMillis;
        }

        public void ScheduleNotification(Alarm alarm)
        {
            Intent alarmIntent = new Intent(Context, typeof(AlarmReceiver));
            alarmIntent.PutExtra(TitleKey, alarm.Medicine);
            alarmIntent.PutExtra(MessageKey, GetIntervalMessage(alarm.IntervalType, alarm.TimeInterval));
            alarmIntent.PutExtra(IdKey, alarm.NotificationId);
            alarmIntent.PutExtra("alarm.IntervalType", alarm.IntervalType);
            alarmIntent.PutExtra("alarm.TimeInterval", alarm.TimeInterval);
            // Rescheduling the same alarm reuses this request code. With UpdateCurrent it
            // refreshes the extras, and the alarm manager replaces the earlier alarm instead of
            // adding a second one.
            pendingIntentId = alarm.NotificationId;

            PendingIntent pendingIntent = PendingIntent.GetBroadcast
                (Context, pendingIntentId, alarmIntent, PendingIntentFlags.UpdateCurrent);
            long time = 0;
            // Interval lengths are in milliseconds, and a month is a fixed 30 days. For example,
            // type 2 (weeks) with TimeInterval 3 gives 3 * 604800000 = 1814400000 ms.
            long hour = 1000 * 60 * 60;
            long day = 24 * hour;
            long week = 7 * day;
            long month = 30 * day;

            switch (alarm.IntervalType)
            {
                case 1: time = alarm.TimeInterval * day; break;
                case 2: time = alarm.TimeInterval * week; break;
                case 3: time = alarm.TimeInterval * month; break;
                default:time = alarm.TimeInterval * hour; break;
            }
            // RtcWakeup wakes the device at the wall-clock time. A first trigger time in the past
            // fires immediately.
            AlarmManager.SetRepeating(AlarmType.RtcWakeup, FirstReminder(alarm.StartDate), time, pendingIntent);

            /*
             * Habilitar alarma en background  
             *
             * */
            ComponentName receiver = new ComponentName(
           Context, Java.Lang.Class.FromType(typeof(AlarmBootReceiver)));

            // DontKillApp keeps the running process alive while the boot receiver's enabled state
            // changes.
            Context.PackageManager.SetComponentEnabledSetting(
             receiver,
             Android.Content.PM.ComponentEnabledState.Enabled,
             Android.Content.PM.ComponentEnableOption.DontKillApp);
        }

        /// <summary>
        /// Uses the same type codes as the interval switch. The plural is chosen only for values
        /// above 1, so 0 and negatives take the singular. For example, type 3 with value 2 gives
        /// "Cada 2 meses".
        /// </summary>
        private string GetIntervalMessage(int intervalType,int intervalValue)
        {
            string message= "Cada {0} {1}";
            switch (intervalType)
            {
                case 1:message = String.Format(message, intervalValue, intervalValue > 1 ? "días" : "día");break; 
                case 2: message = String.Format(message, intervalValue, intervalValue > 1 ? "semanas" : "semana"); break;
                case 3: message = String.Format(message, intervalValue, intervalValue > 1 ? "meses" : "mes"); break;
                default: message = String.Format(message, intervalValue, intervalValue > 1 ? "horas" : "hora"); break;
            }
            return message;
        }

        public void DeleteNotification(int notificationId)
        {
            // PendingIntent matching ignores extras, so the same component and request code are
            // enough to find the scheduled alarm and cancel it.
            Intent alarmIntent = new Intent(Context, typeof(AlarmReceiver));
            alarmIntent.PutExtra(IdKey, notificationId);
            pendingIntentId = notificationId;

            PendingIntent pendingIntent = PendingIntent.GetBroadcast
                (Context, pendingIntentId, alarmIntent, PendingIntentFlags.UpdateCurrent);
            AlarmManager.Cancel(pendingIntent);
        }

        
        #endregion
        public void ReceiveNotification(string title, string message)
        {
            var args = new NotificationEventArgs()
            {
                Title = title,
                Message = message
            };
            // The event is raised with a null sender, and handlers read Title and Message from the
            // args.
            NotificationReceived?.Invoke(null, args);
        }

        

        void CreateNotificationChannel()
        {
            // Reads Context, so it fails unless SetContext has run.
            manager = (NotificationManager)Context.GetSystemService(Context.NotificationService);

            if ((int)Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.O)
            {
                //O或以上才有通知渠道  
                var channelName = new Java.Lang.String(AndroidNotificationManager.channelName);

                var channel = new NotificationChannel(channelId, channelName, NotificationImportance.Default)
                {
                    Description = channelDescription//通知渠道描述.) 
                   
                };

                manager.CreateNotificationChannel(channel);
            }
        }
    }

}
