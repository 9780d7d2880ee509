// Stands in for Android.App of Mono.Android: activities, the application, services, alarms, pending intents, notifications and the manifest attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    /// <summary>
    /// Imitates the Android.App types the app uses, keeping their effects in static in-memory lists
    /// (scheduled alarms, created PendingIntents, posted notifications) and handing starts,
    /// finishes and saves to AndroidStandIn.Phone. Permission requests are granted at once.
    /// PendingIntent.Get reuses instances, so alarms and sends match by reference.
    /// </summary>
    public enum Result
    {
        Ok = -1,
        Canceled = 0,
        FirstUser = 1
    }

    public class Activity : Context
    {
        int theme;

        public Intent Intent { get; set; }

        internal bool Finishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        // The device grants what is asked and answers at once.
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            OnRequestPermissionsResult(requestCode, permissions, permissions.Select(x => Permission.Granted).ToArray());
        }

        /// <summary>
        /// Only stores the id, unlike Android, which applies the theme to views created afterwards.
        /// </summary>
        public void SetTheme(int resid)
        {
            theme = resid;
        }

        public void Finish()
        {
            Finishing = true;
            AndroidStandIn.Phone.Finished(this);
        }

        // The lifecycle calls the device makes.
        internal void PerformCreate() => OnCreate(null);
        internal void PerformStart() => OnStart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
    }

    public class Application : Context
    {
        static readonly Application application = new Application();

        public static Context Context => application;
    }

    public class Service : Context
    {
    }

    public enum AlarmType
    {
        RtcWakeup = 0
    }

    public class AlarmManager : Java.Lang.Object
    {
        internal class ScheduledAlarm
        {
            public long TriggerAtMillis;
            public long IntervalMillis;
            public PendingIntent Operation;
        }

        internal static readonly AlarmManager Device = new AlarmManager();

        internal readonly List<ScheduledAlarm> Scheduled = new List<ScheduledAlarm>();

        /// <summary>
        /// The alarm type is ignored here, unlike Android, where it picks the clock and whether the
        /// device wakes.
        /// </summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            SetRepeating(type, triggerAtMillis, 0, operation);
        }

        // An alarm set again with the same PendingIntent replaces the earlier one.
        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
        {
            Cancel(operation);
            Scheduled.Add(new ScheduledAlarm { TriggerAtMillis = triggerAtMillis, IntervalMillis = intervalMillis, Operation = operation });
            AndroidStandIn.Phone.Save();
        }

        public void Cancel(PendingIntent operation)
        {
            Scheduled.RemoveAll(x => x.Operation == operation);
            AndroidStandIn.Phone.Save();
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        UpdateCurrent = 0x8000000
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        internal static readonly List<PendingIntent> Created = new List<PendingIntent>();

        internal readonly bool broadcast;
        internal readonly int requestCode;
        internal readonly PendingIntentFlags flags;

        internal Intent Intent { get; private set; }

        PendingIntent(bool broadcast, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            (this.broadcast, this.requestCode, Intent, this.flags) = (broadcast, requestCode, intent, flags);
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return Get(false, requestCode, intent, flags);
        }

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return Get(true, requestCode, intent, flags);
        }

        // The same kind, request code, component and action give back the same PendingIntent; its
        // extras change only with UpdateCurrent.
        internal static PendingIntent Get(bool broadcast, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var pendingIntent = Created.FirstOrDefault(x => x.broadcast == broadcast && x.requestCode == requestCode && x.Intent.Component == intent.Component && x.Intent.Action == intent.Action);
            if (pendingIntent == null)
            {
                pendingIntent = new PendingIntent(broadcast, requestCode, intent, flags);
                Created.Add(pendingIntent);
            }
            else if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
            {
                pendingIntent.Intent = intent;
            }
            return pendingIntent;
        }

        // A OneShot PendingIntent is cancelled once sent, so later sends do nothing.
        internal void Send()
        {
            // A cancelled PendingIntent returns silently here, unlike Android, where sending one
            // throws PendingIntent.CanceledException.
            if (!Created.Contains(this))
            {
                return;
            }
            if (flags.HasFlag(PendingIntentFlags.OneShot))
            {
                Created.Remove(this);
            }
            if (broadcast)
            {
                ((BroadcastReceiver)Activator.CreateInstance(Intent.Component)).OnReceive(Application.Context, Intent);
            }
            else if (typeof(Activity).IsAssignableFrom(Intent.Component))
            {
                AndroidStandIn.Phone.Start(Intent);
            }
            else
            {
                Android.Util.Log.Warn("ActivityManager", "Unable to find explicit activity class " + Intent.Component.FullName);
            }
        }
    }

    public enum NotificationImportance
    {
        Default = 3
    }

    [Flags]
    public enum NotificationDefaults
    {
        Sound = 1,
        Vibrate = 2
    }

    public class NotificationChannel : Java.Lang.Object
    {
        internal string Id { get; }

        public string Description { get; set; }

        /// <summary>
        /// Both constructors drop the name and importance and keep only the id, unlike Android,
        /// which shows the name in system settings and uses the importance to decide how
        /// notifications interrupt.
        /// </summary>
        public NotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance)
        {
            Id = id;
        }

        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
        }
    }

    public class Notification : Java.Lang.Object
    {
        internal string ChannelId;
        internal string Title;
        internal string Text;
        internal PendingIntent ContentIntent;
        internal bool AutoCancel;
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Device = new NotificationManager();

        readonly HashSet<string> channels = new HashSet<string>();

        internal readonly List<KeyValuePair<int, Notification>> Posted = new List<KeyValuePair<int, Notification>>();

        public static NotificationManager FromContext(Context context)
        {
            return Device;
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            channels.Add(channel.Id);
        }

        // From Android 8 a notification is shown only on a channel that exists; one with the same id
        // replaces the one posted before.
        public void Notify(int id, Notification notification)
        {
            if (!channels.Contains(notification.ChannelId))
            {
                Android.Util.Log.Error("NotificationService", "No Channel found for channelId=" + notification.ChannelId);
                return;
            }
            var index = Posted.FindIndex(x => x.Key == id);
            if (index >= 0)
            {
                Posted[index] = new KeyValuePair<int, Notification>(id, notification);
            }
            else
            {
                Posted.Add(new KeyValuePair<int, Notification>(id, notification));
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public string[] Actions { get; }

        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }
    }
}
