/*
 * Opens lookup modals for picking a city or a neighborhood, and closes the top modal. Each lookup
 * command builds its page and view model, hooks its own selection event into the view model's
 * event, and pushes the page as a modal. CanExecute refuses while a page of the same lookup type
 * is already in the modal stack. CitiesLookupCommand passes its parameter as a string to
 * CitiesLookupViewModel. NeighborhoodsLookupCommand instead reads state and municipality ids from
 * the INeighborhoodsLookupCaller given to its constructor, so those ids must be set before it
 * runs.
 */
using App2_2019.Models;
using App2_2019.ViewModels.Interfaces;
using App2_2019.Views;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components.Commands
{
    public class CitiesLookupCommand : ICommand
    {
        public CitiesLookupCommand()
        {

        }

        public event EventHandler CanExecuteChanged;
        public event EventHandler<City> OnCitySelected;
        public bool CanExecute(object parameter)
        {
            // Refusing while CitiesLookupPage is already shown keeps a double tap from opening two
            // modals.
            if (App.Navigation.ModalStack.Any(x => x.GetType() == typeof(CitiesLookupPage)))
                return false;
            if (parameter == null)
                return false;
            return true;
        }

        public async void Execute(object parameter)
        {
            try
            {
                // Execute runs CanExecute itself, so the guards hold even when Execute is called
                // directly.
                if (CanExecute(parameter))
                {
                    if (!App.Navigation.ModalStack.Any(x => x.GetType() == typeof(CitiesLookupPage)))
                    {
                        var citiesLookupPage = new CitiesLookupPage();
                        var viewModel = new ViewModels.LookupModals.CitiesLookupViewModel(parameter.ToString());
                        // Adding this command's delegate copies the handlers subscribed at this
                        // moment; handlers added to OnCitySelected afterwards don't reach this
                        // view model.
                        viewModel.OnCitySelected += OnCitySelected;
                        citiesLookupPage.BindingContext = viewModel;
                        await App.Navigation.PushModalAsync(citiesLookupPage, true);
                    }

                }
                else
                {
                    // The alert appears only for a blank parameter. When the command is blocked
                    // because the page is already open, nothing is shown.
                    if (string.IsNullOrWhiteSpace((string)parameter))
                        await App.Instance.MainPage.DisplayAlert("Advertencia", "Debe seleccionar la provincia", "OK");
                }
            }
            catch (Exception ex)
            {
                App.Instance.HandleException(ex);

            }
        }        

        
    }

    public class CloseModalCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;
        public CloseModalCommand()
        {

        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // Pops whatever modal is on top and ignores the parameter.
            App.Navigation.PopModalAsync();
        }
    }

    public class NeighborhoodsLookupCommand : ICommand
    {
        public NeighborhoodsLookupCommand(INeighborhoodsLookupCaller lookupCaller)
        {
            LookupCaller = lookupCaller;
        }

        private INeighborhoodsLookupCaller LookupCaller { get; }

        public event EventHandler CanExecuteChanged;
        public event EventHandler<Neighborhood> OnNeighborhoodSelected;
        public bool CanExecute(object parameter)
        {
            if (App.Navigation.ModalStack.Any(x => x.GetType() == typeof(NeighborhoodsLookupPage)))
                return false;
            // Both ids are read from the caller at the moment of the check, so CanExecute follows
            // the caller's current selections.
            if (string.IsNullOrWhiteSpace(LookupCaller.StateId))
                return false;
            if (string.IsNullOrWhiteSpace(LookupCaller.MunicipalityId))
                return false;
            return true;
        }

        public async void Execute(object parameter)
        {
            // CanExecute is given null because it reads only the caller's ids and the modal stack,
            // never the parameter.
            if (CanExecute(null))
            {
                if (!App.Navigation.ModalStack.Any(x => x.GetType() == typeof(NeighborhoodsLookupPage)))
                {
                    var neigborhoodsLookupPage = new NeighborhoodsLookupPage();
                    var viewModel = new ViewModels.LookupModals.NeighborhoodsLookupViewModel(LookupCaller.StateId, LookupCaller.MunicipalityId);
                    // As with cities, only handlers already on OnNeighborhoodSelected are copied
                    // to the view model.
                    viewModel.OnNeighborhoodSelected += OnNeighborhoodSelected;
                    neigborhoodsLookupPage.BindingContext = viewModel;
                    await App.Navigation.PushModalAsync(neigborhoodsLookupPage, true);
                }

            }
            else
            {
                // The state check comes first, so when both ids are missing only the state warning
                // appears.
                if (string.IsNullOrWhiteSpace(LookupCaller.StateId))
                    await App.Instance.MainPage.DisplayAlert("Advertencia", "Debe seleccionar la provincia", "OK");
                else if (string.IsNullOrWhiteSpace(LookupCaller.MunicipalityId))
                    await App.Instance.MainPage.DisplayAlert("Advertencia", "Debe seleccionar la ciudad", "OK");
            }
        }        
    }
}
