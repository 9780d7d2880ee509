// Stands in for Android.OS of Mono.Android: bundles of extras and the device's build version.
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
    public interface IParcelable
    {
    }

    public class BaseBundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void PutString(string key, string value)
        {
            Values[key] = value;
        }

        public string GetString(string key)
        {
            return Values.TryGetValue(key, out var value) ? value as string : null;
        }

        public override string ToString()
        {
            return "{" + string.Join(", ", Values.Select(x => x.Key + "=" + (x.Value is object[] array ? "[" + string.Join(", ", array) + "]" : x.Value))) + "}";
        }
    }

    public class Bundle : BaseBundle, IParcelable
    {
        public void PutParcelableArray(string key, IParcelable[] value)
        {
            Values[key] = value;
        }
    }

    public enum BuildVersionCodes
    {
        O = 26,
        Q = 29
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// SdkInt is fixed at Q (29) in this stub, while Mono.Android reports the API level of
            /// the device the app runs on.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }
}
