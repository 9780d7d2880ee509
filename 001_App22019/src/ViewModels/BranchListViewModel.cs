/*
 * Drives the branch list screen. GetBranches fetches branches from CompanyFactory using the
 * current search text and rebuilds Branches as BranchViewModel items. It sets IsLoading and
 * IsRefreshing around the call for the view's indicators. RefreshCommand runs the same fetch, and
 * setting SearchText to non-blank text also starts one. Picking an item pushes a detail page bound
 * to that item and then clears the selection. The map command pushes a map page bound to this same
 * view model, but only with internet access; ShowCloserCommand only sets CanShowLocation.
 */
using App2_2019.ViewModels.Components.Commands;
using App2_2019.ViewModels.Interfaces;
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.Views;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Device = Xamarin.Forms.Device;

namespace App2_2019.ViewModels
{
    public class BranchListViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing fields for the bindable flags below; each setter stores the value and raises
        /// PropertyChanged with the property's name so bound views update.
        /// </summary>
        bool isRefreshing = false;
        bool isLoading = false;
        bool canShowLocation = false;
        ObservableCollection<BranchViewModel> branches;
        /// <summary>
        /// The methods in this class navigate through App.Navigation, not through this property.
        /// </summary>
        public INavigation Navigation { get; set; }

        public BranchListViewModel()
        {
            Title = Resources.StartupResources.BranchListPageTitle;
            // GetBranches clears IsRefreshing at its end, so a pull-to-refresh indicator stops
            // after each reload, whether it succeeded or failed.
            RefreshCommand = new Command(GetBranches);
            ShowMapCommand = new Command(GoToBranchMapPage);
            ShowCloserCommand = new Command(ShowCloserBranches);
        }

        //Commands
        public Command RefreshCommand { get; }
        public Command ShowMapCommand { get; }
        public Command ShowCloserCommand { get; }
        //End commands

        //Properties
        public bool IsRefreshing {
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
        public bool IsLoading {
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
        public bool CanShowLocation {
            get
            {
                return canShowLocation;
            }
            set
            {
                canShowLocation = value;
                OnPropertyChanged("CanShowLocation");
            }
        }
        public ObservableCollection<BranchViewModel> Branches {
            get
            {
                return branches;
            }
            set
            {
                branches = value;
                OnPropertyChanged("Branches");
            }
        }

        /// <summary>
        /// Writing this field directly skips both the change notification and the navigation done
        /// by the SelectedItem setter.
        /// </summary>
        public BranchViewModel selectedItem;
        public BranchViewModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                OnPropertyChanged("SelectedItem");
                // GoToBranchPage sets SelectedItem back to null, which re-enters this setter; the
                // null check keeps that reset from starting a second navigation.
                if (value != null) {
                    GoToBranchPage();
                }
            }
        }
        private void GoToBranchPage()
        {
            // The push is not awaited, so the selection is cleared at once and the same branch can
            // be tapped again.
            App.Navigation.PushAsync(new BranchDetailPage { BindingContext = SelectedItem });
            SelectedItem = null;
        }

        private async void GoToBranchMapPage()
        {
            var access = Connectivity.NetworkAccess;

            // Only full internet access counts; Local, ConstrainedInternet, None and Unknown all
            // take the else branch.
            if (access == NetworkAccess.Internet)
            {
                // The map page gets this view model as its BindingContext, so it shares the same
                // Branches collection and CanShowLocation flag.
                await App.Navigation.PushAsync(new BranchMapPage { BindingContext = this });
            }
            else
            {
                // No exception was thrown here; a new one is passed so the offline case goes
                // through the same handler as failed requests.
                await App.HandleConnectionException(new Exception());
            }
        }

        private async void ShowCloserBranches()
        {
            CanShowLocation = true;
        }
        //End Properties

        //Search
        public string searchText;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                OnPropertyChanged("SearchText");
                // Blank text does not reload: typing "a" fetches, but deleting back to "" keeps
                // the last results until a refresh.
                if(!string.IsNullOrWhiteSpace(value))
                    GetBranches();
            }
        }
        //End Search

        internal async void GetBranches()
        {
            IsLoading = true;

            try
            {
                // Null or whitespace becomes "" before the query, for example "  " becomes "".
                // This writes the field, so no SearchText change is raised.
                if (string.IsNullOrWhiteSpace(searchText))
                {
                    searchText = "";
                }

                var branches = await CompanyFactory.GetBranches(searchText);
                // If the factory call throws, this line is never reached and the previous list
                // stays bound. Otherwise the new empty collection is announced once, and each Add
                // then raises its own CollectionChanged.
                Branches = new ObservableCollection<BranchViewModel>();

                foreach (var branch in branches)
                {
                    // Only these fields are copied, with Image mapped to ImageUrl; Distance,
                    // IsWorkingToday and the other BranchViewModel properties keep their defaults.
                    Branches.Add(
                        new BranchViewModel
                        {
                            BranchId = branch.Id,
                            Address = branch.Address,
                            Name = branch.Name,
                            Phone = branch.Phone,
                            ImageUrl = branch.Image,
                            Schedule = branch.Schedule,
                            Latitude = branch.Latitude,
                            Longitude = branch.Longitude
                        }
                    );
                }

                IsLoading = false;
            }
            catch(Exception ex)
            {
                IsLoading = false;
                await App.HandleConnectionException(ex);
            }

            // Runs after both the try and the catch, so the flags are cleared on either outcome.
            IsLoading = false;
            IsRefreshing = false;
        }

        public Command AllBranchesCommand { get; set; }
    }
}
