// DTO: a medication reminder kept in the alarms file and scheduled on the device.
using System;

namespace App2_2019.Models
{
    public class Alarm
    {
        public int AlarmId { get; set; }
        public int NotificationId { get; set; }
        public string Medicine { get; set; }
        /// <summary>
        /// 1 = days, 2 = weeks, 3 = months, anything else = hours.
        /// </summary>
        public int IntervalType { get; set; }
        public int TimeInterval { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsUndefinedTime { get; set; }
    }
}
