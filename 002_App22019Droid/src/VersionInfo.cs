// Android IVersionInfo: the installed version name from the package manager.
using Android.App;
using App2_2019.ViewModels.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(App2_2019.Droid.VersionInfo))]
namespace App2_2019.Droid
{
    public class VersionInfo : IVersionInfo
    {
        public string GetVersionNumber()
        {
            var context = Application.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }
    }
}
