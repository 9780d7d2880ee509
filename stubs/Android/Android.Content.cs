// Stands in for Android.Content of Mono.Android: contexts, intents with extras, components and broadcast receivers.
using System;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// All contexts share one package manager, alarm manager, notification manager and resource
    /// set, and their activity starts go to AndroidStandIn.Phone. Intents keep a component type or
    /// an action, plus a bundle of extras.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string NotificationService = "notification";

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public string PackageName => Android.Content.PM.PackageManager.AppPackageName;

        public Android.Content.PM.PackageManager PackageManager => Android.Content.PM.PackageManager.Device;

        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.App;

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case AlarmService: return Android.App.AlarmManager.Device;
                case NotificationService: return Android.App.NotificationManager.Device;
                default: return null;
            }
        }

        // The device has granted every permission the app asks for.
        public Android.Content.PM.Permission CheckSelfPermission(string permission)
        {
            return Android.Content.PM.Permission.Granted;
        }

        public void StartActivity(Intent intent)
        {
            AndroidStandIn.Phone.Start(intent);
        }

        public ComponentName StartService(Intent intent)
        {
            // Only constructs the service, unlike Android, which calls its OnCreate and
            // OnStartCommand.
            Activator.CreateInstance(intent.Component);
            return new ComponentName(this, Java.Lang.Class.FromType(intent.Component));
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        NewTask = 0x10000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";

        internal Type Component { get; }

        public string Action { get; }

        public Bundle Extras { get; private set; }

        internal ActivityFlags Flags { get; private set; }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        internal Intent(string action)
        {
            Action = action;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            (Extras ??= new Bundle()).Values[name] = value;
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            (Extras ??= new Bundle()).Values[name] = value;
            return this;
        }

        // Copies the extras of another intent, if it has any.
        public Intent PutExtras(Intent src)
        {
            if (src.Extras != null)
            {
                foreach (var extra in src.Extras.Values)
                {
                    (Extras ??= new Bundle()).Values[extra.Key] = extra.Value;
                }
            }
            return this;
        }

        public string GetStringExtra(string name)
        {
            return Extras?.GetString(name);
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            return Extras != null && Extras.Values.TryGetValue(name, out var value) && value is int number ? number : defaultValue;
        }
    }

    public class ComponentName : Java.Lang.Object
    {
        internal Type Type { get; }

        public ComponentName(Context pkg, Java.Lang.Class cls)
        {
            Type = cls.Type;
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Name { get; set; }

        public bool Enabled { get; set; } = true;
    }
}
