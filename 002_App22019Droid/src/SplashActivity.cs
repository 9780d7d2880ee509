// Launcher activity: shows the splash theme and starts MainActivity with the launch intent's extras.
using Android.App;
using Android.Content;
using Android.OS;

namespace App2_2019.Droid
{
    [Activity(Label = "RenmeNia", Icon = "@mipmap/icon", Theme = "@style/Theme.Splash", MainLauncher = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            StartActivity(new Intent(this, typeof(MainActivity)).PutExtras(Intent));
            Finish();
        }
    }
}
