// Stands in for Xamarin.Forms.Platform.Android's Forms: Init installs the platform stand-in (services, device info, system resources, registrations).
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }

        public static void SetFlags(params string[] flags)
        {
            Device.SetFlags(flags);
        }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.SetIdiom(TargetIdiom.Phone);
            Device.PlatformServices = new Platform.Android.PlatformServices();
            Device.Info = new Platform.Android.PhoneInfo();
            Ticker.SetDefault(new Platform.Android.NoAnimationTicker());
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
            // Registers the renderers, effects and [assembly: Dependency] attributes of the loaded assemblies.
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            Platform.Android.Dialogs.Listen();
        }
    }

    public static class FormsMaterial
    {
        // Material visuals need renderers; with none there is nothing to set up.
        public static void Init(Context context, Bundle bundle)
        {
        }
    }
}
