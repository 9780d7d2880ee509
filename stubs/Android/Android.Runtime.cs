// Stands in for Android.Runtime of Mono.Android: the enum-parameter marker and the resource id updater.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        // The app's ids are the constants of its Resource class; no library ids need updating.
        public static void UpdateIdValues()
        {
        }
    }
}
