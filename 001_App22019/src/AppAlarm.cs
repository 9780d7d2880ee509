/*
 * Keeps a static list of alarms in memory, saves it as JSON to a file in the personal documents
 * folder, and hands each new alarm to the platform notification manager for scheduling. Initialize
 * must run before AddAlarm or RemoveAlarm, because both call the manager that it fetches from the
 * dependency service. Initialize also routes received notifications to an OK alert. GetAlarms
 * reloads the list from the file whenever the file exists, and each change rewrites the whole file
 * through UpdateFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App2_2019.Helpers;
using App2_2019.Models;
using App2_2019.ViewModels.Interfaces;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace App2_2019
{
    public class AppAlarm
    {  
        private static INotificationManager NotificationManager;
        public static void Initialize()
        {
            NotificationManager = DependencyService.Get<INotificationManager>();
            // Each received notification's arguments are cast to NotificationEventArgs, and its
            // title and message are shown through ShowNotification.
            NotificationManager.NotificationReceived += (sender, eventArgs) =>
            {
                var evtData = (NotificationEventArgs)eventArgs;
                ShowNotification(evtData.Title, evtData.Message);
            };
        }

        /// <summary>
        /// Shared by every method. It stays null until GetAlarms finds the file or AddAlarm creates
        /// a list.
        /// </summary>
        static ICollection<Alarm> Alarms { get; set; }

        public static ICollection<Alarm> GetAlarms()
        {
            if (File.Exists(AlarmIntoFile))
            {

                try
                {
                    Alarms = JsonConvert.DeserializeObject<List<Alarm>>(File.ReadAllText(AlarmIntoFile));
                    return Alarms;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            else
            {
                // With no file yet, the in-memory list is returned if there is one. Otherwise a
                // new empty list is returned, and it is not stored in Alarms.
                return Alarms ?? new List<Alarm>();
            }
        }

        public static void AddAlarm(Alarm alarm)
        {
            if(Alarms == null)
            {
                Alarms = new List<Alarm>();
            }
            if(Alarms.Count > 0)
            {
                // The next id is the last listed alarm's id plus one: a last id of 4 gives 5, and
                // an empty list starts at 1. The id is set before Add and UpdateFile, so the saved
                // file and the scheduled notification both carry it.
                alarm.NotificationId = Alarms.ToList()[Alarms.Count-1].NotificationId+1;
            }
            else
            {
                alarm.NotificationId = 1;
            }
            Alarms.Add(alarm);
            UpdateFile();

            if (Device.RuntimePlatform == "Android")
            {
                var toast = DependencyService.Get<IToast>();  //Toast: Mostrar Mensaje
                toast.Show("Alarma añadida");
            }

            // Scheduling comes after the file is written, so if scheduling throws, the alarm is
            // still saved.
            NotificationManager.ScheduleNotification(alarm);
        }

        public static void RemoveAlarm(Alarm alarm)
        {
            // Matched by NotificationId, the only id AddAlarm gives an alarm.
            var itemToDelete = Alarms.FirstOrDefault(a => a.NotificationId == alarm.NotificationId);
            // The platform notification is cancelled before the list entry is removed, using the
            // id of the stored entry.
            NotificationManager.DeleteNotification(itemToDelete.NotificationId);
            Alarms.Remove(itemToDelete);
            UpdateFile();
        }

        public static void RemoveAllItems()
        {
            Alarms.Clear();
            // Serializing the emptied list writes an empty JSON array to the file.
            UpdateFile();
        }

        static string AlarmIntoFile { get => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "AlarmsInfo.txt"); }

        private static void UpdateFile()
        {
            var alarmsJsonString = JsonConvert.SerializeObject(Alarms);
            File.WriteAllText(path: AlarmIntoFile, contents: alarmsJsonString);
        }

        public static void ShowNotification(string title, string message)
        {
            App.DisplayAlert(title, message, "OK");
        }
    }
}
