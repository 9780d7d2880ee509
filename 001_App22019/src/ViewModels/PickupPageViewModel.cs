// Branch pickup for the checkout: branch, pickup time, contact phone and an optional extra pickup person.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.Services;
using App2_2019.ViewModels.LookupModals;
using App2_2019.Views;
using App2_2019.Views.LookupModals;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    /// <summary>
    /// The constructor sets IsRefreshing so that the first LoadBranches call loads. SelectPickup
    /// validates the form, marks the checkout as a pickup, raises OnSelectedPickup and closes the
    /// page. AdditionalPickupContactPage is bound to this same instance.
    /// </summary>
    public class PickupPageViewModel : BaseViewModel
    {
        #region properties
        public ObservableCollection<BranchViewModel> Branches { get; } = new ObservableCollection<BranchViewModel>();
        /// <summary>
        /// The same branches as Branches, wrapped in a single group named "Sucursales", or no group
        /// at all when the list is empty.
        /// </summary>
        public ObservableCollection<BranchViewModelGroup> AndroidBranches { get; } = new ObservableCollection<BranchViewModelGroup>();
        /// <summary>
        /// Built once from the user's cell and home numbers, with blank entries dropped and
        /// duplicates merged. For example, cell "555" and home "555" give one entry, and two blank
        /// numbers give an empty list.
        /// </summary>
        public ObservableCollection<string> UserPhones { get; }
        private BranchViewModel selectedBranch;
        private string selectedPickupPhone;
        private string pickupTimeText;
        private string searchText;
        /// <summary>
        /// Guards LoadBranches against a second load while one is waiting for the server.
        /// </summary>
        private bool isLoading;
        private bool isRefreshing;
        private bool isEmpty;
        private bool canShowLocationMessage;
        #endregion

        #region encapsulation
        /// <summary>
        /// Created once and edited in place by AdditionalPickupContactPage, because that page is
        /// bound to this view model.
        /// </summary>
        public AdditonalPickupContact PickupContact { get; }
        public BranchViewModel SelectedBranch
        {
            get => selectedBranch;
            set
            {
                selectedBranch = value;
                OnPropertyChanged(nameof(SelectedBranch));
            }
        }
        public string SelectedPickupPhone
        {
            get => selectedPickupPhone;
            set
            {
                selectedPickupPhone = value;
                OnPropertyChanged(nameof(SelectedPickupPhone));
            }
        }
        public string PickupTimeText
        {
            get => pickupTimeText;
            set
            {
                pickupTimeText = value;
                OnPropertyChanged(nameof(PickupTimeText));
            }
        }
        public string SearchText
        {
            get => searchText;
            set
            {
                searchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }
        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }
        public bool IsEmpty
        {
            get => isEmpty;
            set
            {
                isEmpty = value;
                OnPropertyChanged(nameof(IsEmpty));
            }
        }
        public bool CanShowLocationMessage
        {
            get => canShowLocationMessage;
            set
            {
                canShowLocationMessage = value;
                OnPropertyChanged(nameof(CanShowLocationMessage));
            }
        }
        #endregion

        #region commands
        public Command RefreshCommand { get; }
        public Command SearchBranchCommand { get; }
        public Command SelectPickupCommand { get; }
        public Command DateTimePickerCommand { get; }
        public Command AdditionalPickupContactCommand { get; }
        public Command SaveCommand { get; }
        #endregion

        #region events
        /// <summary>
        /// Raised with a null sender and this view model as the argument, which carries the branch,
        /// pickup time, phone and contact that were just validated.
        /// </summary>
        public event EventHandler<PickupPageViewModel> OnSelectedPickup;
        #endregion

        public PickupPageViewModel()
        {
            Title = "Recoger en Sucursal";
            PickupContact = new AdditonalPickupContact();
            UserPhones = new ObservableCollection<string>(new[] { App.Instance.UserInfo.CellPhoneNumber, App.Instance.UserInfo.HomePhoneNumber }
                .Where(x => !string.IsNullOrWhiteSpace(x)).Distinct());
            RefreshCommand = new Command(LoadBranches);
            SearchBranchCommand = new Command(SearchBranch);
            SelectPickupCommand = new Command(SelectPickup);
            DateTimePickerCommand = new Command(GoToDateTimePicker);
            AdditionalPickupContactCommand = new Command(GoToAdditionalPickupContact);
            // SaveCommand is the "Aceptar" of AdditionalPickupContactPage, which edits PickupContact.
            SaveCommand = new Command(SavePickupContact);
            // Without this flag the first LoadBranches call would return without loading anything.
            IsRefreshing = true;
        }

        /// <summary>
        /// Loads only while IsRefreshing is set (the constructor, a pull or a search set it), so
        /// the page coming back into view keeps the list and the selection.
        /// </summary>
        public async void LoadBranches()
        {
            try
            {
                // When IsRefreshing is false the call does nothing, so the current list and the
                // selection survive.
                if (IsRefreshing)
                {
                    // A call that arrives while a load is running returns here with IsRefreshing
                    // still true; the running load clears it when it finishes.
                    if (IsLoading)
                        return;

                    IsLoading = true;
                    Branches.Clear();
                    AndroidBranches.Clear();
                    // SearchText is sent as the server-side filter and is null until the user
                    // types.
                    var branches = await CompanyFactory.GetPickupBranches(SearchText);
                    foreach (var branch in branches)
                        Branches.Add(new BranchViewModel
                        {
                            BranchId = branch.Id,
                            Name = branch.Name,
                            Address = branch.Address,
                            Phone = branch.Phone,
                            ImageUrl = branch.Image,
                            Schedule = branch.Schedule,
                            Latitude = branch.Latitude,
                            Longitude = branch.Longitude,
                            IsAvailable = branch.IsAvailable,
                            IsEnabled = branch.IsEnabled,
                            IsWorkingToday = branch.IsWorkingToday,
                            IsDefaultBranch = branch.IsDefaultBranch,
                            NotAvailableMessage = branch.NotAvailableMessage,
                            Distance = branch.Distance,
                            PickupStartTime = branch.PickupStartTime,
                            PickupEndTime = branch.PickupEndTime
                        });
                    // The group is built from a snapshot taken with ToList, so later changes to
                    // Branches do not reach it.
                    if (Branches.Any())
                        AndroidBranches.Add(new BranchViewModelGroup("Sucursales", Branches.ToList()));
                    IsRefreshing = false;
                    IsLoading = false;
                    // IsEmpty is computed after the list is filled, so an empty server result
                    // turns on the empty state.
                    IsEmpty = !Branches.Any();
                }
            }
            catch (Exception ex)
            {
                IsRefreshing = false;
                IsLoading = false;
                // The list was cleared at the start, so IsEmpty here counts only the branches
                // added before the error.
                IsEmpty = !Branches.Any();
                await App.HandleConnectionException(ex);
            }
        }

        private void SearchBranch()
        {
            // Must be set before the call, because LoadBranches ignores calls made while
            // IsRefreshing is false.
            IsRefreshing = true;
            LoadBranches();
        }

        private async void SelectPickup()
        {
            // ValidatePickup fills Errors, and DisplayValidationMessage shows them.
            if (!ValidatePickup())
            {
                DisplayValidationMessage();
                return;
            }

            // The checkout is marked as a pickup before the event fires, so handlers already see
            // the pickup type.
            App.Checkout.DeliveryMethodType = DeliveryMethodType.PickUp;
            OnSelectedPickup.Invoke(null, this);

            // One page is popped only when a PickUpPage is somewhere in the navigation stack.
            if (App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(PickUpPage)))
                await App.Navigation.PopAsync();
        }

        /// <summary>
        /// Errors is cleared first, so only the current problems are listed. For example, with no
        /// branch and a blank phone but a time set, two messages are added and the result is false.
        /// </summary>
        public bool ValidatePickup()
        {
            Errors.Clear();

            if (SelectedBranch == null)
                Errors.Add(string.Format(StartupResources.NoSelectedPropertyErrorMessage, "Sucursal"));
            if (string.IsNullOrWhiteSpace(PickupTimeText))
                Errors.Add(string.Format(StartupResources.NoSelectedPropertyErrorMessage, "Hora de recogida"));
            if (string.IsNullOrWhiteSpace(SelectedPickupPhone))
                Errors.Add(string.Format(StartupResources.NoSelectedPropertyErrorMessage, "Número de contacto"));

            return !Errors.Any();
        }

        private async void GoToDateTimePicker()
        {
            // Skips the push when the picker is already open, so repeated taps open only one
            // modal.
            if (!App.Navigation.ModalStack.Any(x => x.GetType() == typeof(DateTimePickerModalPage)))
            {
                // Passes the selected branch's pickup window; both values are null when no branch
                // is chosen yet.
                var viewModel = new DateTimePickerViewModel(SelectedBranch?.PickupStartTime, SelectedBranch?.PickupEndTime);
                viewModel.OnItemSelected += SetPickupTime;
                await App.Navigation.PushModalAsync(new DateTimePickerModalPage { BindingContext = viewModel }, true);
            }
        }

        private async void SetPickupTime(object sender, CustomTimePickerItem item)
        {
            // Stores only the item's display text, and that text is what ValidatePickup checks.
            PickupTimeText = item.Text;
            await App.Navigation.PopModalAsync();
        }

        private async void GoToAdditionalPickupContact()
        {
            // Skips the push when the page is already open. Because the page is bound to this view
            // model, its edits go straight into PickupContact.
            if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(AdditionalPickupContactPage)))
                await App.Navigation.PushAsync(new AdditionalPickupContactPage { BindingContext = this });
        }

        private async void SavePickupContact()
        {
            // The contact's fields raise no change notice, so the pickup page is told here.
            OnPropertyChanged(nameof(PickupContact));
            // Returns from AdditionalPickupContactPage to the page below it.
            await App.Navigation.PopAsync();
        }
    }
}
