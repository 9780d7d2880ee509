// Command of AddAlarmPage's "Activar Alarma": saves and schedules the alarm of the AddAlarmViewModel it is given, then goes back.
using System;
using System.Windows.Input;

namespace App2_2019.ViewModels.Components.Commands
{
    public class SaveAlarmCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            try
            {
                var viewModel = (AddAlarmViewModel)parameter;
                AppAlarm.AddAlarm(viewModel.GetAlarm());
                await App.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                App.Instance.HandleException(ex);
            }
        }
    }
}
