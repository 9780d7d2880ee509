// Interface: the device's medication reminder notifications (DependencyService).
using System;
using App2_2019.Models;

namespace App2_2019.ViewModels.Interfaces
{
    public interface INotificationManager
    {
        /// <summary>
        /// Raised with a NotificationEventArgs.
        /// </summary>
        event EventHandler NotificationReceived;
        void Initialize();
        void ScheduleNotification(Alarm alarm);
        void DeleteNotification(int notificationId);
        void ReceiveNotification(string title, string message);
    }
}
