// Binding context of AddAlarmPage: the medicine, how often, from when and until when a reminder repeats.
using System;
using System.Collections.Generic;
using App2_2019.Models;
using App2_2019.ViewModels.Components.Commands;

namespace App2_2019.ViewModels
{
    /// <summary>
    /// Holds the form state that SaveAlarmCommand reads through GetAlarm; only StartDate and
    /// IsUndefinedTime raise change notifications, so the other properties reach the view only as
    /// their initial values when set from code.
    /// </summary>
    public class AddAlarmViewModel : BaseViewModel
    {
        public AddAlarmViewModel()
        {
            Title = "Nueva Alarma";
            // IntervalValue is the alarm's IntervalType: 0 hours, 1 days, 2 weeks, 3 months.
            IntervalTypes = new List<IntervalType>
            {
                new IntervalType { IntervalValue = 0, DisplayName = "Horas" },
                new IntervalType { IntervalValue = 1, DisplayName = "Días" },
                new IntervalType { IntervalValue = 2, DisplayName = "Semanas" },
                new IntervalType { IntervalValue = 3, DisplayName = "Meses" }
            };
            // Defaults: every 1 hour, starting today at the current time of day and ending today.
            SelectedIntervalType = IntervalTypes[0];
            TimeInterval = 1;
            // Fixed once at construction to the day the form was opened; it is get-only, so it
            // never moves while the view model lives.
            MinDate = DateTime.Today;
            StartDate = DateTime.Today;
            EndDate = DateTime.Today;
            // Keeps the seconds and fractions of the current moment, and GetAlarm adds it
            // unchanged to both chosen days.
            StartTime = DateTime.Now.TimeOfDay;
            SaveAlarmCommand = new SaveAlarmCommand();
        }

        private DateTime startDate;
        private bool isUndefinedTime;

        #region Properties
        public string Medicine { get; set; }

        public int TimeInterval { get; set; }

        public List<IntervalType> IntervalTypes { get; }

        public IntervalType SelectedIntervalType { get; set; }

        public DateTime MinDate { get; }

        public DateTime StartDate
        {
            get { return startDate; }
            set
            {
                startDate = value;
                OnPropertyChanged(nameof(StartDate));
            }
        }

        public TimeSpan StartTime { get; set; }

        public DateTime EndDate { get; set; }

        public bool IsUndefinedTime
        {
            get { return isUndefinedTime; }
            set
            {
                isUndefinedTime = value;
                OnPropertyChanged(nameof(IsUndefinedTime));
                // IsNotUndefinedTime is computed and has no setter of its own, so it is notified
                // here so that bindings on both stay in step.
                OnPropertyChanged(nameof(IsNotUndefinedTime));
            }
        }

        public bool IsNotUndefinedTime => !IsUndefinedTime;

        public SaveAlarmCommand SaveAlarmCommand { get; }
        #endregion

        /// <summary>
        /// The reminder starts on the start date at the start time; a limited one ends at the same
        /// time on the end date.
        /// </summary>
        public Alarm GetAlarm()
        {
            // StartDate.Date and EndDate.Date drop any time part before StartTime is added; a
            // start day of the 3rd, an end day of the 10th and 08:30 give 08:30 on the 3rd and
            // 08:30 on the 10th. EndDate is filled even when IsUndefinedTime is true.
            return new Alarm
            {
                Medicine = Medicine,
                TimeInterval = TimeInterval,
                IntervalType = SelectedIntervalType?.IntervalValue ?? 0,
                StartDate = StartDate.Date + StartTime,
                EndDate = EndDate.Date + StartTime,
                IsUndefinedTime = IsUndefinedTime
            };
        }
    }
}
