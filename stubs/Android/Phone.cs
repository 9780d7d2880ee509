// The stand-in device the host drives: it launches the app, keeps its running activities, and
// delivers what Android would (alarms, notification taps, boot, pushes, sleep and resume). What the
// phone keeps outside the app's process (scheduled alarms, components' enabled states) is kept in a
// file under HOME, beside the app's files, so a new start with the same HOME is the same phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Newtonsoft.Json;

namespace AndroidStandIn
{
    public static class Phone
    {
        const string AppAssembly = "App2_2019.Droid";

        // The running activities, the last one on top.
        static readonly List<Activity> activities = new List<Activity>();
        static bool tokenDelivered;

        static Type[] AppTypes => Assembly.Load(AppAssembly).GetTypes();

        static string StateFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "phone.json");

        // The file's content: the scheduled alarms with their pending intents, and the components' states.
        internal sealed class SavedAlarm
        {
            public long TriggerAtMillis;
            public long IntervalMillis;
            public bool Broadcast;
            public int RequestCode;
            public PendingIntentFlags Flags;
            public string Component;
            public Dictionary<string, object> Extras;
        }

        internal sealed class SavedState
        {
            public List<SavedAlarm> Alarms = new List<SavedAlarm>();
            public Dictionary<string, ComponentEnabledState> Components = new Dictionary<string, ComponentEnabledState>();
        }

        // Starts the app as the launcher does; on the app's first start Firebase hands it the device token.
        public static void Launch(string url)
        {
            // The app's own files folder, which Android gives each app (SpecialFolder.MyDocuments).
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents"));
            Load();
            var launcher = AppTypes.First(x => x.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var intent = new Intent(Application.Context, launcher);
            if (!string.IsNullOrEmpty(url))
            {
                intent.PutExtra("url", url);
            }
            Start(intent);
            if (!tokenDelivered)
            {
                tokenDelivered = true;
                var token = Firebase.Iid.FirebaseInstanceId.Instance.Token;
                foreach (var type in AppTypes.Where(x => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(x)))
                {
                    ((Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(type)).OnNewToken(token);
                }
                foreach (var type in AppTypes.Where(x => typeof(Firebase.Iid.FirebaseInstanceIdService).IsAssignableFrom(x)))
                {
                    ((Firebase.Iid.FirebaseInstanceIdService)Activator.CreateInstance(type)).OnTokenRefresh();
                }
            }
        }

        // A SingleTop activity already on top gets the intent through OnNewIntent; otherwise a new
        // instance is created and started.
        internal static void Start(Intent intent)
        {
            var top = activities.LastOrDefault();
            if (top != null && top.GetType() == intent.Component && intent.Component.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == LaunchMode.SingleTop)
            {
                top.PerformNewIntent(intent);
                return;
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            activities.Add(activity);
            activity.PerformCreate();
            if (activity.Finishing)
            {
                activity.PerformDestroy();
            }
            else
            {
                activity.PerformStart();
            }
        }

        internal static void Finished(Activity activity)
        {
            activities.Remove(activity);
        }

        // Written whenever an alarm is set, cancelled or fired, or a component's state changes.
        internal static void Save()
        {
            var state = new SavedState
            {
                Alarms = AlarmManager.Device.Scheduled.Select(x => new SavedAlarm { TriggerAtMillis = x.TriggerAtMillis, IntervalMillis = x.IntervalMillis, Broadcast = x.Operation.broadcast, RequestCode = x.Operation.requestCode, Flags = x.Operation.flags, Component = x.Operation.Intent.Component.AssemblyQualifiedName, Extras = x.Operation.Intent.Extras?.Values }).ToList(),
                Components = PackageManager.Device.States.ToDictionary(x => x.Key.AssemblyQualifiedName, x => x.Value)
            };
            File.WriteAllText(StateFile, JsonConvert.SerializeObject(state));
        }

        // A new start reads what the phone kept; with no file it is a new phone. The extras are the
        // strings and numbers the app put in.
        static void Load()
        {
            var state = File.Exists(StateFile) ? JsonConvert.DeserializeObject<SavedState>(File.ReadAllText(StateFile)) : new SavedState();
            AlarmManager.Device.Scheduled.Clear();
            foreach (var alarm in state.Alarms)
            {
                var intent = new Intent(Application.Context, Type.GetType(alarm.Component));
                foreach (var extra in alarm.Extras ?? new Dictionary<string, object>())
                {
                    if (extra.Value is long number)
                    {
                        intent.PutExtra(extra.Key, (int)number);
                    }
                    else
                    {
                        intent.PutExtra(extra.Key, (string)extra.Value);
                    }
                }
                AlarmManager.Device.Scheduled.Add(new AlarmManager.ScheduledAlarm { TriggerAtMillis = alarm.TriggerAtMillis, IntervalMillis = alarm.IntervalMillis, Operation = PendingIntent.Get(alarm.Broadcast, alarm.RequestCode, intent, alarm.Flags) });
            }
            PackageManager.Device.States.Clear();
            foreach (var component in state.Components)
            {
                PackageManager.Device.States[Type.GetType(component.Key)] = component.Value;
            }
        }

        public static IList<string> Alarms()
        {
            return AlarmManager.Device.Scheduled.Select(x => x.Operation.Intent.Component.Name + " at " + DateTimeOffset.FromUnixTimeMilliseconds(x.TriggerAtMillis).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss") + ", " + Interval(x.IntervalMillis)).ToList();
        }

        static string Interval(long millis)
        {
            var interval = TimeSpan.FromMilliseconds(millis);
            return millis == 0 ? "once"
                : interval.TotalDays % 1 == 0 ? "every " + interval.TotalDays + " d"
                : interval.TotalHours % 1 == 0 ? "every " + interval.TotalHours + " h"
                : "every " + interval.TotalMinutes + " min";
        }

        // A repeating alarm moves to its next time; a one-time alarm is used up.
        public static void Fire(int index)
        {
            var alarm = AlarmManager.Device.Scheduled[index];
            if (alarm.IntervalMillis > 0)
            {
                alarm.TriggerAtMillis += alarm.IntervalMillis;
            }
            else
            {
                AlarmManager.Device.Scheduled.Remove(alarm);
            }
            Save();
            alarm.Operation.Send();
        }

        public static IList<string> Notifications()
        {
            return NotificationManager.Device.Posted.Select(x => x.Value.Title + ": " + x.Value.Text).ToList();
        }

        // Taps a notification: an auto-cancel one goes away, and its content intent is sent.
        public static void Open(int index)
        {
            var notification = NotificationManager.Device.Posted[index].Value;
            if (notification.AutoCancel)
            {
                NotificationManager.Device.Posted.RemoveAt(index);
            }
            notification.ContentIntent?.Send();
        }

        // A restart clears alarms, notifications and pending intents; then BOOT_COMPLETED goes to the
        // receivers enabled at run time and to those enabled with a BOOT_COMPLETED filter.
        public static void Boot()
        {
            AlarmManager.Device.Scheduled.Clear();
            NotificationManager.Device.Posted.Clear();
            PendingIntent.Created.Clear();
            Save();
            var states = PackageManager.Device.States;
            var receivers = AppTypes.Where(x => typeof(BroadcastReceiver).IsAssignableFrom(x) && (states.TryGetValue(x, out var state)
                ? state == ComponentEnabledState.Enabled
                : x.GetCustomAttribute<BroadcastReceiverAttribute>()?.Enabled == true && x.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(Intent.ActionBootCompleted))));
            foreach (var type in receivers)
            {
                ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(Application.Context, new Intent(Intent.ActionBootCompleted));
            }
        }

        // A data-only push, as the app's template sends it.
        public static void Push(string title, string message, string url)
        {
            var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(Assembly.Load(AppAssembly).GetType("App2_2019.Droid.FirebaseService"));
            var data = new Dictionary<string, string> { { "title", title }, { "message", message }, { "url", url } };
            service.OnMessageReceived(new Firebase.Messaging.RemoteMessage(null, data, null));
        }

        public static void Sleep()
        {
            var activity = activities.Last();
            activity.PerformPause();
            activity.PerformStop();
        }

        public static void Resume()
        {
            activities.Last().PerformResume();
        }
    }
}
