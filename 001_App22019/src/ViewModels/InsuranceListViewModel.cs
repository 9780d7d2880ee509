/*
 * Lists the user's saved insurances and opens the edit page for a new or a selected one.
 * RefreshList reloads the whole collection from InsuranceFactory. It is called by the refresh
 * command, after a delete reported by DeleteInsuranceCommand, and after a save reported by an
 * insurance's SaveCommand. IsLoading also works as a reentrancy guard, and IsEmpty is recomputed
 * at the end of every load that runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using App2_2019.Services;
using App2_2019.ViewModels.Components.Commands.Insurance;
using App2_2019.ViewModels.Interfaces;
using App2_2019.Views;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class InsuranceListViewModel : BaseViewModel, IRefreshList
    {
        public ICommand DeleteCommand { get; set; }
        public Command RefreshCommand { get; set; }
        private InsuranceViewModel selectedItem;
        private bool isEmpty;
        private bool isLoading;
        private bool isRefreshing;

        public ObservableCollection<InsuranceViewModel> Insurances { get; } = new ObservableCollection<InsuranceViewModel>();

        public InsuranceListViewModel()
        {
            Title = Resources.StartupResources.InsuranceListPageTitle;
            AddInsuranceCommand = new Command(GoToInsurancePage);
            RefreshCommand = new Command(RefreshList);
            DeleteCommand = new DeleteInsuranceCommand();
            // DeleteCommand is stored as an ICommand, so it is cast back here to reach its
            // OnInsuranceDeleted event.
            var deleteListener = (DeleteInsuranceCommand)DeleteCommand;
            deleteListener.OnInsuranceDeleted += OnInsuranceDeleted;

        }

        public Command AddInsuranceCommand { get; }

        /// <summary>
        /// Reloads the whole list instead of removing the item locally; the event's string payload
        /// is not used.
        /// </summary>
        private void OnInsuranceDeleted(object sender, EventArgs<string> e)
        {
            RefreshList();
        }

        private void OnInsuranceSaved(object sender, EventArgs e)
        {
            RefreshList();
        }
        
        /// <summary>
        /// Indica si la lista de acceso del seguro médico esta vacia
        /// </summary>

        public bool IsEmpty
        {
            get
            {
                return isEmpty;
            }
            set
            {
                isEmpty = value;
                OnPropertyChanged("IsEmpty");
            }
        }

        public bool IsLoading
        {
            get
            {
                return isLoading;
            }
            set
            {
                isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        public bool IsRefreshing
        {
            get
            {
                return isRefreshing;
            }
            set
            {
                isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }

        /// <summary>
        /// Choosing an item navigates immediately; setting null only raises the change
        /// notification.
        /// </summary>
        public InsuranceViewModel SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                OnPropertyChanged("SelectedItem");
                if (value != null)
                {
                    GoToInsurancePage();
                }
            }
        }

        private async void GoToInsurancePage()
        {
            // With no selection, as when AddInsuranceCommand runs, a blank InsuranceViewModel is
            // edited.
            var viewModel = SelectedItem ?? new InsuranceViewModel();
            // Subscribes once per view model, however often its page opens; the handler keeps this
            // list alive as long as the view model holds it.
            viewModel.SaveCommand.OnInsuranceSaved -= OnInsuranceSaved;
            viewModel.SaveCommand.OnInsuranceSaved += OnInsuranceSaved;
            await App.Navigation.PushAsync(new AddInsurancePage { BindingContext = viewModel });

            // Cleared after the push completes, so picking the same item again reopens it; the
            // null value itself does not navigate.
            SelectedItem = null;
        }


        public async void RefreshList()
        {
            var response = new System.Collections.Generic.List<Models.Insurance>();

            // A refresh that starts while another is running is skipped, and leaves IsLoading and
            // IsRefreshing to the running one.
            if (IsLoading)
                return;

            try
            {
                if (!IsLoading)
                {
                    IsLoading = true;
                    // Cleared before the request, so the list shows nothing while loading and
                    // stays empty if the request fails.
                    Insurances.Clear();
                    response = await InsuranceFactory.GetInsuranceList();

                    if (response != null && response.Any())
                    {
                        foreach (var item in response)
                        {
                            // The insurance id is passed both to the constructor and to InsurerId.
                            Insurances.Add(new InsuranceViewModel(item.InsuranceId)
                            {
                                InsurerId = item.InsuranceId,
                                InsurerName = item.InsuranceName,
                                DocumentImage = item.IdentityImageLink,
                                DocumentNumber = item.IdentityNumber,
                                InsuranceCardImage = item.CarnetImageLink,
                                Membership = item.InsuranceNumber
                            }); ;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
            finally
            {
                // After a failure, response is still the empty list, so the empty state shows.
                IsEmpty = response == null || !response.Any();
                // Cleared on every run that gets past the guard, so a refresh started through
                // RefreshCommand ends even when the load fails.
                IsRefreshing = false;
                IsLoading = false;
            }
        }
    }
}
