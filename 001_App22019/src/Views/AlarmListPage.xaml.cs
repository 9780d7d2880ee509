// Code-behind of the alarm list: reads AppAlarm's alarms, deletes one through AppAlarm.RemoveAlarm and opens AddAlarmPage.
using System.Collections.Generic;
using System.Linq;
using App2_2019.Models;
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlarmListPage : ContentPage
    {
        public AlarmListPage()
        {
            AddCommand = new Command(async () => await App.Navigation.PushAsync(new AddAlarmPage { BindingContext = new AddAlarmViewModel() }));
            DeleteCommand = new Command<Alarm>(DeleteAlarm);
            InitializeComponent();
            BindingContext = this;
        }

        public List<Alarm> Alarms { get; private set; }
        public Command AddCommand { get; }
        public Command<Alarm> DeleteCommand { get; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Read again on every appearance, so an alarm added on AddAlarmPage shows on return.
            LoadAlarms();
        }

        private void LoadAlarms()
        {
            Alarms = AppAlarm.GetAlarms().ToList();
            OnPropertyChanged(nameof(Alarms));
        }

        private async void DeleteAlarm(Alarm alarm)
        {
            if (await DisplayAlert("Eliminar alarma", "¿Estas seguro(a) que deseas eliminar esta alarma?", "SI", "NO"))
            {
                // RemoveAlarm also cancels the alarm's scheduled notification.
                AppAlarm.RemoveAlarm(alarm);
                LoadAlarms();
            }
        }
    }
}
