/*
 * Shows a short Android toast for IToast callers resolved through the DependencyService. It uses
 * the application context, so no activity is needed.
 */
using App2_2019.ViewModels.Interfaces;
using Android.App;
using Android.Graphics;
using Android.Widget;
using ToastAlert = Android.Widget.Toast;

[assembly: Xamarin.Forms.Dependency(typeof(App2_2019.Droid.TalreNor))]

namespace App2_2019.Droid
{
    public class TalreNor : IToast
    {
        public void Show(string message)
        {
            ToastAlert.MakeText(Application.Context, message, ToastLength.Short).Show();
        }
    }
}
