/*
 * Opens the device map app at coordinates read from an IMapNavigationCaller. The values are read
 * when Execute runs. ChangeCanExecute lets the caller signal that its coordinates changed, so
 * bound controls query CanExecute again.
 */
using App2_2019.ViewModels.Interfaces;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components.Commands
{
    public class MapNavigationCommand : ICommand
    {
        private IMapNavigationCaller Caller { get; set; }

        public MapNavigationCommand(IMapNavigationCaller caller)
        {
            Caller = caller;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // A zero on either coordinate disables navigation; for example, latitude 18.5 with
            // longitude 0 gives false.
            return Caller.Latitude != 0 && Caller.Longitude != 0;
        }

        public async void Execute(object parameter)
        {
            await NavigateToLocation(Caller.Latitude, Caller.Longitude, Caller.DisplayName);
        }

        public void ChangeCanExecute()
        {
            // The event's sender is the caller, not this command.
            CanExecuteChanged.Invoke(Caller, new EventArgs());
        }

        public async Task NavigateToLocation(decimal latitude, decimal longitude, string name = "")
        {
            // Each decimal reaches Location as a double by way of its string form.
            var location = new Location(double.Parse(latitude.ToString()), double.Parse(longitude.ToString()));
            var mapLaunchOptions = new MapLaunchOptions { Name = name };

            await Map.OpenAsync(location, mapLaunchOptions);
        }
    }
}
