using App2_2019.Resources;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace App2_2019.ViewModels.LookupModals
{
    /// <summary>
    /// Offers one-hour delivery slots starting between 8:00 and 23:00. Only future slots inside the
    /// allowed window are enabled.
    /// </summary>
    public class DateTimePickerViewModel : BaseViewModel
    {
        TimeSpan? StartTime;
        TimeSpan? EndTime;

        public DateTimePickerViewModel(TimeSpan? startTime = null, TimeSpan? endTime = null)
        {
            StartTime = startTime;
            EndTime = endTime;

            CloseCommand = new Command(CloseModal);
            TimePickerItems = new ObservableCollection<CustomTimePickerItem>();
            GetCustomTimePickerItems();
        }


        public Command CloseCommand { get; }

        async void CloseModal()
        {
            await App.Navigation.PopModalAsync();
        }





        public event EventHandler<CustomTimePickerItem> OnItemSelected;

        CustomTimePickerItem selectedTimePickerItem;
        public CustomTimePickerItem SelectedTimePickerItem
        {
            get => selectedTimePickerItem;
            set
            {
                // A disabled or null item clears the selection and does not raise OnItemSelected.
                // The handler is called without a null check, so something must subscribe before a
                // choice is made.
                selectedTimePickerItem = value?.IsEnabled == true ? value : null;
                OnPropertyChanged(nameof(SelectedTimePickerItem));

                if (value?.IsEnabled == true)
                    OnItemSelected(this, value);
            }
        }

        public ObservableCollection<CustomTimePickerItem> TimePickerItems { get; }

        private void GetCustomTimePickerItems()
        {
            TimeSpan minTime;
            TimeSpan maxTime;

            // If the current time is past the hour, it is rounded up to the next hour. For
            // example, 10:15 is treated as 11:15, which puts the earliest enabled slot at 12:00;
            // 23:15 is treated as 00:15 of the next day, which enables no slot of today.
            var now = DateTime.Now;
            if (now.Minute > 0)
                now = now.AddHours(1);

            if (StartTime != null && EndTime != null)
            {
                minTime = StartTime.Value;
                maxTime = EndTime.Value;
            }
            else
            {
                // The default minimum is the next whole hour after the adjusted time. The default
                // maximum is 22:00, so the last slot that can be enabled starts at 21:00.
                minTime = now.TimeOfDay + new TimeSpan(1, -now.TimeOfDay.Minutes, -now.TimeOfDay.Seconds);
                maxTime = new TimeSpan(22, 0, 0);
            }

            for (int h = 8; h < 24; h++)
            {
                var ts = new TimeSpan(h, 0, 0);
                var dt = new DateTime() + ts;
                TimePickerItems.Add(new CustomTimePickerItem
                {
                    Value = ts + new TimeSpan(1, 0, 0),
                    Text = string.Format("{0:hh:mm tt} - {1:hh:mm tt}", dt, dt + new TimeSpan(1, 0, 0)),
                    IsEnabled = ts.Hours >= minTime.Hours && ts > now - DateTime.Today && ts.Hours < maxTime.Hours
                });
            }

            OnPropertyChanged(nameof(TimePickerItems));
        }
    }

    public class CustomTimePickerItem
    {
        public TimeSpan Value { get; set; }
        public string Text { get; set; }
        public bool IsEnabled { get; set; }

        public Color Color
        {
            get
            {
                if (IsEnabled)
                    return Color.Black;

                return Color.LightGray;
            }
        }
    }

}
