// Stands in for Android.Content.PM of Mono.Android: the package manager and the manifest enums.
using System;
using System.Collections.Generic;

namespace Android.Content.PM
{
    /// <summary>
    /// Manifest enums and a package manager that records component states and reports one fixed
    /// version.
    /// </summary>
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1
    }

    public enum ComponentEnabledState
    {
        Default = 0,
        Enabled = 1,
        Disabled = 2
    }

    public enum ComponentEnableOption
    {
        DontKillApp = 1
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        // The package and version the app's manifest declares.
        internal const string AppPackageName = "com.companyname.app2_2019";
        const string AppVersionName = "1.0";

        internal static readonly PackageManager Device = new PackageManager();

        internal readonly Dictionary<Type, ComponentEnabledState> States = new Dictionary<Type, ComponentEnabledState>();

        public void SetComponentEnabledSetting(ComponentName componentName, ComponentEnabledState newState, ComponentEnableOption flags)
        {
            States[componentName.Type] = newState;
            AndroidStandIn.Phone.Save();
        }

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            // Ignores packageName and flags, unlike Android, which throws NameNotFoundException
            // for a package that is not installed.
            return new PackageInfo { VersionName = AppVersionName };
        }
    }
}
