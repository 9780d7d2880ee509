/*
 * After the device boots, this receiver reads the stored alarms from AppAlarm and schedules each
 * one again through AndroidNotificationManager. It then starts FirebaseService. An alarm whose
 * start date has already passed is moved to one second from now before it is scheduled. Any
 * exception is shown as a short toast and goes no further.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using System;
using App2_2019;
using System.Linq;
using ToastAlert = Android.Widget.Toast;
using App2_2019.Models;

namespace App2_2019.Droid
{
    /// <summary>
    /// The receiver is declared disabled. AndroidNotificationManager.ScheduleNotification enables
    /// it at runtime, so boot broadcasts reach it only after some alarm has been scheduled.
    /// </summary>
    [BroadcastReceiver(Name = "com.companyname.app2_2019.AlarmBootReceiver", Enabled = false)]
    public class AlarmBootReceiver : BroadcastReceiver
    {

    

        public override void OnReceive(Context context, Intent intent)
        {
            //Validar el Action 
            if (intent.Action == "android.intent.action.BOOT_COMPLETED")
            {
                try
                {
                    // Recupera las alarmas y las vuelve a programar

                    var alarms = AppAlarm.GetAlarms();
                    AndroidNotificationManager notification = new AndroidNotificationManager();
                    // SetContext must run before ScheduleNotification, which needs the stored
                    // Context and the static AlarmManager that SetContext assigns.
                    notification.SetContext(context);
                    if (alarms.Any())
                    {
                        foreach (Alarm alarm in alarms)
                        {
                            // FirstReminder later zeroes the seconds, so now plus one second
                            // becomes the start of the current minute. That time is already past,
                            // and the alarm manager fires it at once.
                            if (alarm.StartDate< DateTime.Now)
                            {
                                //Mostrar recordatorio despues de un reinicio dentro de un segundo
                                alarm.StartDate = DateTime.Now.AddSeconds(1);
                            }

                            //Reagendar alarmas para mostrar notificaciones
                            notification.ScheduleNotification(alarm);
                        }

                    }

                    //Iniciar el servicio en android phone 
                    var serviceIntent = new Intent(context, typeof(FirebaseService));
                    serviceIntent.AddFlags(ActivityFlags.NewTask);
                    context.StartService(serviceIntent);
                }
                catch (Exception e)
                {
                    ToastAlert.MakeText(context, e.Message, ToastLength.Short).Show();
                }
            }
        }
    }
}
