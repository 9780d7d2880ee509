/*
 * Drives the insurance step of a payment: the user picks one of their saved insurances, attaches a
 * prescription photo through an ImagePickerComponent, and applies. Apply checks both choices and
 * collects problems in Errors; when both are present, it raises OnInsuranceApplied with this view
 * model so the subscriber can read the selection. LoadInsurances runs only while IsRefreshing is
 * true and no load is in progress, so callers must set IsRefreshing first. CoveragePercent is
 * fetched once at construction. Adding a new insurance opens AddInsurancePage modally, and the
 * list reloads after a save.
 */
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.ViewModels.Components;
using App2_2019.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class InsurancePaymentViewModel : BaseViewModel
    {
        private InsuranceViewModel selectedInsurance;
        private bool isRunning;
        private string documentImage;
        private string addItemDescription;
        private string imageUrl;
        private bool isEmpty;
        private bool isLoading;
        private bool isRefreshing;
        private int coveragePercent;
        private object validatingOrder;
        public Command RefreshCommand { get; set; }
        public Command AddItemCommand { get; set; }
        public Command ApplyCommand { get; set; }

        /// <summary>
        /// IsValid checks this picker's ImageUrl, not the ImageUrl property of this class, for the
        /// prescription photo.
        /// </summary>
        public ImagePickerComponent PrescriptionImagePicker { get; set; }

        public ObservableCollection<InsuranceViewModel> Insurances { get; } = new ObservableCollection<InsuranceViewModel>();

        public InsurancePaymentViewModel()
        {
            Title = Resources.StartupResources.InsuranceTitle;
            AddItemDescription = Resources.StartupResources.InsuranceListAddItemDescription;
            RefreshCommand = new Command(LoadInsurances);
            AddItemCommand = new Command(GoToInsurancePage);
            // Disabled while IsRunning is true, so a second Apply cannot start while one is in
            // progress.
            ApplyCommand = new Command(Apply, canExecute: () => !IsRunning);
            // Must come after the ApplyCommand assignment, because the IsRunning setter calls
            // ApplyCommand.ChangeCanExecute.
            IsRunning = false;
            PrescriptionImagePicker = new ImagePickerComponent();
            // LoadInsurances returns at once unless isRefreshing is true, so this lets the first
            // load proceed.
            IsRefreshing = true;
            // Fire-and-forget: the constructor returns before the percentage arrives; a failed
            // request or a non-numeric reply shows the connection alert and leaves it at 0.
            GetCoveragePercent();
        }

        /// <summary>
        /// Raised by Apply, with a null sender and this view model as the argument.
        /// </summary>
        public event EventHandler<InsurancePaymentViewModel> OnInsuranceApplied;
        public InsuranceViewModel SelectedInsurance
        {
            get
            {
                return selectedInsurance;
            }
            set
            {
                selectedInsurance = value;
                OnPropertyChanged("SelectedInsurance");
            }
        }

        public bool IsRunning
        {
            get
            {
                return isRunning;
            }
            set
            {
                isRunning = value;
                OnPropertyChanged("IsRunning");
                ApplyCommand.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Computed from the cart on each read; no OnPropertyChanged call in this class announces a
        /// change to it.
        /// </summary>
        public bool HasDiscount => AppCart.GetCartDiscount() > decimal.Zero;
        public bool HasImage => !string.IsNullOrWhiteSpace(ImageUrl);
        public string DocumentImage
        {
            get
            {
                return documentImage;
            }
            set
            {
                documentImage = value;
                OnPropertyChanged("DocumentImage");
            }
        }

        public string AddItemDescription
        {
            get
            {
                return addItemDescription;
            }
            set
            {
                addItemDescription = value;
                OnPropertyChanged("AddItemDescription");
            }
        }

        public string ImageUrl
        {
            get
            {
                return imageUrl;
            }
            set
            {
                imageUrl = value;
                OnPropertyChanged("ImageUrl");
                // HasImage is derived from ImageUrl, so its change is raised here as well.
                OnPropertyChanged("HasImage");
            }
        }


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

        public int CoveragePercent
        {
            get
            {
                return coveragePercent;
            }
            set
            {
                coveragePercent = value;
                OnPropertyChanged("CoveragePercent");
            }
        }

        /// <summary>
        /// Like the list view model, a failed request shows the connection alert and clears both
        /// flags, so a pull to refresh loads again.
        /// </summary>
        public async void LoadInsurances()
        {
            // Reads the field, so a caller must set IsRefreshing to true beforehand; the finally
            // block sets it back to false.
            if (!isRefreshing)
            {
                return;
            }
            if (IsLoading)
            {
                return;
            }

            try
            {
                IsLoading = true;
                var response = await InsuranceFactory.GetInsuranceList();

                // Cleared only after the reply arrives, so the old list stays visible during the
                // request and after a failure.
                Insurances.Clear();
                foreach (var item in response)
                {
                    Insurances.Add(new InsuranceViewModel()
                    {
                        InsurerId = item.InsuranceId,
                        InsurerName = item.InsuranceName,
                        DocumentImage = item.IdentityImageLink,
                        DocumentNumber = item.IdentityNumber,
                        InsuranceCardImage = item.CarnetImageLink,
                        Membership = item.InsuranceNumber

                    }); ;
                }

                // Left unchanged when the request fails.
                IsEmpty = !response.Any();
            }
            catch (Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
            finally
            {
                IsLoading = false;
                IsRefreshing = false;
            }
        }
        public async void GoToInsurancePage()
        {
            var viewModel = new InsuranceViewModel();
            // Each call creates a new view model, so this handler is attached once for each page
            // opened. Raising IsRefreshing first is what lets LoadInsurances run.
            viewModel.SaveCommand.OnInsuranceSaved += async (object o, EventArgs e) =>
            {
                IsRefreshing = true;
                LoadInsurances();
            };
            // The push is skipped when an AddInsurancePage is already on the modal stack.
            if (!App.Navigation.ModalStack.Any(x => x.GetType() == typeof(AddInsurancePage)))
            {
                await App.Navigation.PushModalAsync(new AddInsurancePage { BindingContext = viewModel });
            }
        }

        /// <summary>
        /// Uses IsRunning to block overlapping runs, which also disables ApplyCommand. When the
        /// check fails, DisplayValidationMessage is called after IsValid has filled Errors;
        /// otherwise OnInsuranceApplied is raised. IsRunning is reset on both paths.
        /// </summary>
        public async void Apply()
        {
            if (IsRunning)
            {
                return;
            }

            IsRunning = true;

            if (!(await IsValid()))
            {

                DisplayValidationMessage();
                IsRunning = false;
                return;
            }
            OnInsuranceApplied.Invoke(null, this);
            IsRunning = false;
        }

        private async Task<bool> IsValid()
        {
            // Errors is rebuilt on every check, so messages from an earlier attempt do not linger.
            Errors.Clear();



            // Example: with no photo and no insurance, both messages are added and the result is
            // false. Each message fills the same resource format with a field label.
            if (PrescriptionImagePicker == null || string.IsNullOrWhiteSpace(PrescriptionImagePicker.ImageUrl))
            {
                Errors.Add(string.Format(Resources.StartupResources.NoSelectedPropertyErrorMessage, "Foto Receta"));
            }

            if (SelectedInsurance == null)
            {
                Errors.Add(string.Format(Resources.StartupResources.NoSelectedPropertyErrorMessage, "Seguro Médico"));
            }
            return !Errors.Any();
        }

        public async void GetCoveragePercent()
        {
            try
            {
                // The reply is text parsed as a whole number. Example: a reply of "80" sets
                // CoveragePercent to 80.
                CoveragePercent = int.Parse(await InsuranceFactory.GetCoveragePercent());
            }
            catch (Exception e)
            {
                await App.HandleConnectionException(e);
            }
        }
    }
}
