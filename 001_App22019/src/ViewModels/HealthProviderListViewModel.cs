/*
 * Runs a doctor or hospital search across a modal filter page and a list page, both bound to this
 * same view model. The constructor starts loading specialties and cities for the filter pickers,
 * and choosing one stores its id. SearchCommand sends the provider type, specialty, city and text
 * to HealthProviderFactory, refills HealthProviders, pushes the list page and closes the filter.
 * GoToFilterCommand reopens the filter and pops the list page, and selecting a provider opens its
 * detail page.
 */
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class HealthProviderListViewModel : BaseViewModel
    {
        #region properties
        private ObservableCollection<Specialty> specialties;
        private Specialty selectedSpecialty;
        private ObservableCollection<City> cities;
        private City selectedCity;
        private bool isLoading;
        private bool isRefreshing;
        private bool isDoctor;
        private bool isHospital;
        private HealthProviderViewModel selectedItem;
        public string searchText;
        #endregion

        #region encapsulation
        public Command GoToFilterCommand { get; }
        public ObservableCollection<Specialty> Specialties
        {
            get => specialties;
            set
            {
                specialties = value;
                OnPropertyChanged(nameof(Specialties));
            }
        }
        public Specialty SelectedSpecialty
        {
            get => selectedSpecialty;
            set
            {
                selectedSpecialty = value;
                if (value != null)
                    SpecialtyId = value.Id.ToString();
                OnPropertyChanged(nameof(SelectedSpecialty));
            }
        }
        public ObservableCollection<City> Cities
        {
            get => cities;
            set
            {
                cities = value;
                OnPropertyChanged(nameof(Cities));
            }
        }
        public City SelectedCity
        {
            get => selectedCity;
            set
            {
                selectedCity = value;
                if (value != null)
                    CityId = value.Id;
                OnPropertyChanged(nameof(SelectedCity));
            }
        }
        /// <summary>
        /// Stays null until a city is chosen and is passed to the search as it is.
        /// </summary>
        private string CityId { get; set; }
        private string SpecialtyId { get; set; }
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
        public bool IsDoctor
        {
            get => isDoctor;
            set
            {
                isDoctor = value;
                OnPropertyChanged(nameof(IsDoctor));
            }
        }
        public bool IsHospital
        {
            get => isHospital;
            set
            {
                isHospital = value;
                OnPropertyChanged(nameof(IsHospital));
            }
        }
        public ObservableCollection<HealthProviderViewModel> HealthProviders { get; }
        public HealthProviderViewModel SelectedItem
        {
            get => selectedItem;
            set
            {
                selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));

                if (SelectedItem != null)
                    GoToHealthProviderPage();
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
        public ICommand SearchCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        #endregion

        public HealthProviderListViewModel()
        {
            Title = Resources.StartupResources.HealthProviderPageTitle;

            // Doctor is the default; the search checks only IsHospital, so any state other than
            // hospital searches for doctors.
            IsDoctor = true;

            HealthProviders = new ObservableCollection<HealthProviderViewModel>();
            // Both loads run without being awaited, so the picker lists fill in later or stay null
            // if the request fails.
            GetSpecialties();
            GetCities();

            SearchCommand = new Command(GetHealthProviders);
            CloseCommand = new Command(CloseFilterPage);
            GoToFilterCommand = new Command(GoToFilterPage);
        }

        /// <summary>
        /// The filter modal is pushed first and the list page is popped after it; neither call is
        /// awaited.
        /// </summary>
        private void GoToFilterPage()
        {
            OpenFilterPage();
            CloseListPage();
        }

        private async void GoToHealthProviderPage()
        {
            if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(HealthProviderDetailPage)))
            {
                await App.Navigation.PushAsync(new HealthProviderDetailPage
                {
                    BindingContext = SelectedItem
                });
                // Clearing the selection after the push lets the same row be tapped again; the
                // setter does not navigate for null.
                SelectedItem = null;
            }
        }

        /// <summary>
        /// Ignored while a search is running. Only code 0 replaces the results and switches pages;
        /// any other code shows the server message and keeps the previous list and pages. Each
        /// provider's specialties are copied into a new list.
        /// </summary>
        private async void GetHealthProviders()
        {
            try
            {
                if (!IsLoading)
                {
                    IsLoading = true;
                    var providerType = HealthProviderType.Doctor;
                    if (IsHospital)
                        providerType = HealthProviderType.Hospital;

                    var response = await HealthProviderFactory.GetHealthProviders(providerType, SpecialtyId, CityId, SearchText);
                    if (response.Code == 0)
                    {
                        // Cleared even when no data comes back, so a search with no hits shows an
                        // empty list.
                        HealthProviders.Clear();
                        if (response.Data != null && response.Data.Any())
                            response.Data.ForEach(x => HealthProviders.Add(new HealthProviderViewModel()
                            {
                                Id = x.Id,
                                Name = x.Name,
                                Specialties = x.Specialties.ToList(),
                                City = x.City,
                                Address = x.Address,
                                HealthProviderType = x.HealthProviderType,
                                PhoneNumber = x.PhoneNumber,
                                Longitude = x.Longitude,
                                Latitude = x.Latitude
                            }));
                        OpenListPage();
                        CloseFilterPage();
                    }
                    else
                    {
                        await App.Instance.MainPage.DisplayAlert("Error", response.Message, "Ok");
                    }

                    IsLoading = false;
                    IsRefreshing = false;
                }
            }
            catch (Exception ex)
            {
                IsLoading = false;
                IsRefreshing = false;
                App.Instance.HandleException(ex);
            }
        }

        /// <summary>
        /// Specialties stays null when the server returns none, because the collection is created
        /// only when there are items.
        /// </summary>
        private async void GetSpecialties()
        {
            try
            {
                var specialties = await HealthProviderFactory.GetSpecialties();
                if (specialties.Any())
                {
                    Specialties = new ObservableCollection<Specialty>();
                    specialties.ForEach(x => Specialties.Add(x));
                }
            }
            catch (Exception ex)
            {
                App.Instance.HandleException(ex);
            }
        }

        private async void GetCities()
        {
            try
            {
                var cities = await HealthProviderFactory.GetCities();
                if (cities.Any())
                {
                    Cities = new ObservableCollection<City>();
                    cities.ForEach(x => Cities.Add(x));
                }
            }
            catch (Exception ex)
            {
                App.Instance.HandleException(ex);
            }
        }

        private async void OpenFilterPage()
        {
            // The filter page is modal, so it is looked for on ModalStack rather than on
            // NavigationStack.
            if (!App.Navigation.ModalStack.Any(x => x.GetType() == typeof(HealthProviderFilterPage)))
                await App.Navigation.PushModalAsync(new HealthProviderFilterPage
                {
                    BindingContext = this
                });
        }

        private async void OpenListPage()
        {
            // The second argument animates the push, and a list page already on the stack is not
            // pushed again.
            if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(HealthProviderListPage)))
                await App.Navigation.PushAsync(new HealthProviderListPage()
                {
                    BindingContext = this
                }, true);
        }

        private async void CloseListPage()
        {
            if (App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(HealthProviderListPage)))
                await App.Navigation.PopAsync();
        }

        private async void CloseFilterPage()
        {
            // Clears the search text on every close, including after a search, so the filter opens
            // empty the next time.
            SearchText = "";
            if (App.Navigation.ModalStack.Any(x => x.GetType() == typeof(HealthProviderFilterPage)))
                await App.Navigation.PopModalAsync();
        }
    }
}
