// Android IJobSchedulerHelper: when the app goes to the background, an alarm a minute later sends the saved cart.
using System;
using Android.App;
using Android.Content;
using App2_2019.ViewModels.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(App2_2019.Droid.JobSchedulerHelper))]
namespace App2_2019.Droid
{
    /// <summary>
    /// Arms a one-off alarm a minute ahead whose PendingIntent broadcasts to
    /// ShoppingCartJobReceiver, which then calls AppCart.UpdateCart. Each call uses the same
    /// request code, target and flags and so gets the same PendingIntent, so a new call moves the
    /// pending alarm rather than adding a second one.
    /// </summary>
    public class JobSchedulerHelper : IJobSchedulerHelper
    {
        public void ScheduleShoppingCartJob()
        {
            var context = Application.Context;
            var pendingIntent = PendingIntent.GetBroadcast(context, 0, new Intent(context, typeof(ShoppingCartJobReceiver)), PendingIntentFlags.UpdateCurrent);
            var alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            // RtcWakeup counts wall-clock milliseconds since 1970 and wakes the device; a call at
            // 10:00:00 aims at 10:01:00.
            alarmManager.Set(AlarmType.RtcWakeup, DateTimeOffset.Now.AddMinutes(1).ToUnixTimeMilliseconds(), pendingIntent);
        }
    }

    [BroadcastReceiver]
    public class ShoppingCartJobReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            AppCart.UpdateCart();
        }
    }
}
