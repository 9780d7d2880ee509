/*
 * Backs a two-step sign-up form: Pages holds a personal-info view and an address view, both bound
 * to this instance, and Position picks which one is shown. Continue moves to the address step only
 * after the personal fields pass validation. Save validates both steps and, on success, registers
 * the user through AccountFactory, closes the modal and switches to the home page. The state, city
 * and neighborhood lookup commands feed their selections back through the Set*Values methods. The
 * StateId and MunicipalityId setters clear the levels below them, so changing a state clears the
 * city and sector, and changing a city clears the sector.
 */
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.Services;
using App2_2019.ViewModels.Components.Commands;
using App2_2019.ViewModels.Interfaces;
using App2_2019.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class CreateUserProfileViewModel : BaseViewModel, IStatesLookupCaller, ICitiesLookupCaller, INeighborhoodsLookupCaller
    {
        #region Methods

        public CreateUserProfileViewModel()
        {
            Title = StartupResources.CreateUserPageTitle;
            SaveCommand = new Command(CreateUser);
            StatesLookupCommand = new StatesLookupCommand();
            // Each lookup command reports a selection through an event, and the handler copies the
            // chosen item's id and name into the bound address fields.
            StatesLookupCommand.OnStateSelected += (o, e) => SetStateValues(e);
            CitiesLookupCommand = new CitiesLookupCommand();
            CitiesLookupCommand.OnCitySelected += (o, e) => SetCityValues(e);
            // The neighborhood lookup is the only one given this view model, through
            // INeighborhoodsLookupCaller; the state and city commands are built without it.
            NeighborhoodsLookupCommand = new NeighborhoodsLookupCommand(this);
            NeighborhoodsLookupCommand.OnNeighborhoodSelected += (o, e) => SetNeighborhoodValues(e);
            ContinueCommand = new Command(Continue);

            // Order matters: index 0 is the personal-info step and index 1 the address step,
            // matching the values ChangePosition writes to Position.
            Pages = new List<View>
            {
                new CreateProfilePersonalInfoView { BindingContext = this },
                new ProfileAddressInfoView() { BindingContext = this }
            };
        }

        /// <summary>
        /// Only position 1 is guarded: moving there needs ValidatePersonalInfo to pass, otherwise
        /// the errors are shown, Position stays as it was and false is returned. Any other value,
        /// such as 0 or 2, sets Position to 0 and returns true, so going back never validates.
        /// </summary>
        public bool ChangePosition(int position)
        {
            if (position == 1)
            {
                if (ValidatePersonalInfo())
                {
                    Position = 1;
                    return true;
                }
                else
                {
                    DisplayValidationMessage(); 
                    return false;
                }
            }
            else
            {
                Position = 0;
                return true;
            }
        }
        /// <summary>
        /// The result of ChangePosition is dropped, because a failed validation has already
        /// displayed its messages.
        /// </summary>
        private void Continue() { ChangePosition(1); }
        #endregion

        #region Properties

        public IEnumerable<View> Pages { get; set; }

        public Command ContinueCommand { get; }

        private int position;

        /// <summary>
        /// The setter notifies on every assignment, even when the value is unchanged.
        /// </summary>
        public int Position
        {
            get { return position; }
            set
            {
                position = value;
                OnPropertyChanged(nameof(Position));
            }
        }
        public StatesLookupCommand StatesLookupCommand { get; set; }
        public CitiesLookupCommand CitiesLookupCommand { get; set; }
        public NeighborhoodsLookupCommand NeighborhoodsLookupCommand { get; set; }
        #endregion

        #region Bindings

        /// <summary>
        /// These plain auto-properties raise no change notification, so bound views will not see
        /// later changes; CreateUser copies them into the User as they are.
        /// </summary>
        public int CustomerId { get; set; }
        public string UserId { get; set; }
        public string SocialAccountUserId { get; set; }
        public string Role { get; set; }

        private string userName;
        public string UserName
        {
            get => userName; set
            {
                userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }
        private string firstName;
        public string FirstName
        {
            get
            {
                return firstName;
            }
            set
            {
                firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }
        private string lastName;
        public string LastName
        {
            get
            {
                return lastName;
            }
            set
            {
                lastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }
        private string confirmationpassword;
        public string ConfirmationPassword
        {
            get => confirmationpassword; set
            {
                confirmationpassword = value;
                OnPropertyChanged(nameof(ConfirmationPassword));
            }
        }
        private string password;
        public string Password
        {
            get => password; set
            {
                password = value;
                OnPropertyChanged(nameof(Password));
            }
        }
        private string email;
        public string Email
        {
            get => email; set
            {
                email = value;
                OnPropertyChanged(nameof(Email));
            }
        }
        private string address;
        public string Address
        {
            get => address; set
            {
                address = value;
                OnPropertyChanged(nameof(Address));
            }
        }
        private string address2;
        public string Address2
        {
            get => address2; set
            {
                address2 = value;
                OnPropertyChanged(nameof(Address2));
            }
        }
        private string homePhoneNumber;
        public string HomePhoneNumber
        {
            get => homePhoneNumber; set
            {
                homePhoneNumber = value;
                OnPropertyChanged(nameof(HomePhoneNumber));
            }
        }
        private string cellPhoneNumber;
        public string CellPhoneNumber
        {
            get => cellPhoneNumber; set
            {
                cellPhoneNumber = value;
                OnPropertyChanged(nameof(CellPhoneNumber));
            }
        }
        private string documentId;
        public string DocumentId
        {
            get => documentId; set
            {
                documentId = value;
                OnPropertyChanged(nameof(DocumentId));
            }
        }
        private string telbelorCard;
        public string TelbelorCard
        {
            get => telbelorCard; set
            {
                telbelorCard = value;
                OnPropertyChanged(nameof(TelbelorCard));
            }
        }
        private string fax;
        public string Fax
        {
            get => fax; set
            {
                fax = value;
                OnPropertyChanged(nameof(Fax));
            }
        }
        public int SocialAccountType { get; set; }
        public string SocialAccountToken { get; set; }
        public string AuthorizationCode { get; set; }
        private string stateId;
        /// <summary>
        /// Changing the state resets MunicipalityId, whose setter in turn clears SectorId and
        /// SectorName, so choosing a state wipes both city and sector. CityName is blanked here as
        /// well, which is why its change is announced along with StateId.
        /// </summary>
        public string StateId
        {
            get => stateId;
            set
            {
                stateId = value;
                MunicipalityId = "";
                CityName = "";
                OnPropertyChanged(nameof(StateId));
                OnPropertyChanged(nameof(CityName));
            }
        }
        /// <summary>
        /// StateName has no notifying setter, so SetStateValues raises its change itself.
        /// </summary>
        public string StateName { get; set; }
        private string sectorId;
        public string SectorId
        {
            get => sectorId;
            set
            {
                sectorId = value;
                OnPropertyChanged(nameof(SectorId));
            }
        }
        private string sectorName;
        public string SectorName
        {
            get => sectorName;
            set
            {
                sectorName = value;
                OnPropertyChanged(nameof(SectorName));
            }
        }
        private string cityName;
        public string CityName
        {
            get => cityName;
            set
            {
                cityName = value;
                OnPropertyChanged(nameof(CityName));
            }
        }
        public System.Windows.Input.ICommand SaveCommand { get; set; }
        private string municipalityId;
        /// <summary>
        /// Clearing the municipality also clears the sector pair. CityName is not touched here:
        /// SetCityValues sets it right after, and the StateId setter blanks it.
        /// </summary>
        public string MunicipalityId
        {
            get => municipalityId;
            set
            {
                municipalityId = value;
                SectorId = "";
                SectorName = "";
                OnPropertyChanged(nameof(MunicipalityId));
                OnPropertyChanged(nameof(SectorName));
            }
        }
        private string postalCode;
        public string PostalCode
        {
            get => postalCode; set
            {
                postalCode = value;
                OnPropertyChanged(nameof(PostalCode));
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Runs as async void from SaveCommand, so exceptions cannot reach the caller; the catch
        /// hands them to App.HandleConnectionException instead. ValidateUser re-checks the personal
        /// step as well as the address step.
        /// </summary>
        public async void CreateUser()
        {
            try
            {
                if (ValidateUser())
                {
                    // MunicipalityId is sent as City, StateId as State, PostalCode as Zip and
                    // DocumentId as Document_id; ConfirmationPassword, StateName and CityName are
                    // not sent.
                    await AccountFactory.RegisterUser(new User()
                    {
                        CustomerId = CustomerId,
                        UserId = UserId,
                        Role = Role,
                        UserName = UserName,
                        FirstName = FirstName,
                        LastName = LastName,
                        Password = Password,
                        Email = Email,
                        Address = Address,
                        Address2 = Address2,
                        HomePhoneNumber = HomePhoneNumber,
                        CellPhoneNumber = CellPhoneNumber,
                        Document_id = DocumentId,
                        TelbelorCard = TelbelorCard,
                        Fax = Fax,
                        SocialAccountType = SocialAccountType,
                        SocialAccountToken = SocialAccountToken,
                        SocialAuthorizationCode = AuthorizationCode,
                        SectorId = SectorId,
                        SectorName = SectorName,
                        City = MunicipalityId,
                        State = StateId,
                        Zip = PostalCode
                    });

                    // Navigation happens only after RegisterUser completes without throwing: the
                    // modal is popped first, then the home page is set.
                    await App.Navigation.PopModalAsync();
                    App.Instance.SetHomePage();
                }
                else
                {
                    DisplayValidationMessage();
                }


            }
            catch (Exception e)
            {
                await App.HandleConnectionException(e);
            }
        }

        /// <summary>
        /// Clears Errors and then collects every failing rule rather than stopping at the first, so
        /// all problems are shown at once. UserName serves as the email field and Email as its
        /// confirmation; both must be non-blank, pass IsValidEmail and match exactly.
        /// </summary>
        private bool ValidatePersonalInfo()
        {
            Errors.Clear();

            if (String.IsNullOrWhiteSpace(UserName))
            {
                Errors.Add(String.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Email"));
            }
            else if (!IsValidEmail(UserName))
            {
                Errors.Add(String.Format(StartupResources.InvalidEmailErrorMessage, "Email"));
            }

            if (String.IsNullOrWhiteSpace(Email))
            {
                Errors.Add(String.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Confirmar Email"));
            }
            else if (!IsValidEmail(Email))
            {
                Errors.Add(String.Format(StartupResources.InvalidEmailErrorMessage, "Confirmar Email"));
            }

            // string.Equals compares ordinally and case-sensitively, so values differing only in
            // letter case count as a mismatch. Two nulls compare equal, so an empty form gets the
            // blank messages but not this one.
            if (!string.Equals(UserName, Email))
            {
                Errors.Add(String.Format("Los campos Email y Confirmar Email no coinciden"));

            }

            if (String.IsNullOrWhiteSpace(FirstName))
            {
                Errors.Add(String.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Nombre"));
            }

            if (String.IsNullOrWhiteSpace(LastName))
            {
                Errors.Add(String.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Apellido"));

            }

            if (String.IsNullOrWhiteSpace(Password))
            {
                Errors.Add(String.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Contraseña"));
            }
            // Checked before the blank check on ConfirmationPassword, so a filled password with an
            // empty confirmation adds both the mismatch message and the blank message.
            if (!string.Equals(Password, ConfirmationPassword))
            {
                Errors.Add(String.Format("Los campos Contraseña y Confirmar Contraseña no coinciden"));

            }
            if (String.IsNullOrWhiteSpace(ConfirmationPassword))
            {
                Errors.Add(String.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Confirmar Contraseña"));

            }
            // Optional field: blank passes, but any other value must be exactly 13 characters
            // long. A 12- or 14-character value fails, and the characters themselves are not
            // checked.
            if (!String.IsNullOrWhiteSpace(DocumentId) && DocumentId.Length != 13)
            {
                Errors.Add(string.Format(StartupResources.InvalidFormatErrorMessage, "Cédula"));

            }
            if (!String.IsNullOrWhiteSpace(TelbelorCard) && TelbelorCard.Length != 13)
            {
                Errors.Add(string.Format(StartupResources.InvalidFormatErrorMessage, "No. Tarjeta QuadeRix"));

            }
            // A TelbelorCard value makes DocumentId mandatory, while a DocumentId alone needs no
            // card.
            if (!string.IsNullOrWhiteSpace(TelbelorCard) && string.IsNullOrWhiteSpace(DocumentId))
            {
                Errors.Add(string.Format("Para registrar su QuadeRix también debe específicar su Cédula"));

            }
            // Only the home phone is required; the cell phone and fax are not checked.
            if (String.IsNullOrWhiteSpace(HomePhoneNumber))
            {
                Errors.Add(String.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Teléfono"));

            }
            
            return !Errors.Any();
        }
        /// <summary>
        /// Must start with ValidatePersonalInfo, because that call clears Errors. Its return value
        /// is ignored, since the final Errors.Any covers both steps.
        /// </summary>
        private bool ValidateUser()
        {
            ValidatePersonalInfo();
            if (String.IsNullOrWhiteSpace(Address))
            {
                Errors.Add(String.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Dirección"));
            }

            if (String.IsNullOrWhiteSpace(Address2))
            {
                Errors.Add(String.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Dirección Línea 2"));
            }
            // Only the ids are checked: a city name shown without a MunicipalityId still fails.
            if (String.IsNullOrWhiteSpace(MunicipalityId))
            {
                Errors.Add(String.Format(StartupResources.NoSelectedPropertyErrorMessage, "Municipio"));
            }

            if (String.IsNullOrWhiteSpace(StateId))
            {
                Errors.Add(String.Format(StartupResources.NoSelectedPropertyErrorMessage, "Provincia"));
            }

            if (String.IsNullOrWhiteSpace(PostalCode))
            {
                Errors.Add(String.Format(StartupResources.NoSelectedPropertyErrorMessage, "Código Postal"));
            }

            return !Errors.Any();
        }
        /// <summary>
        /// StateId is assigned first, and its setter clears the city and sector, so a state picked
        /// after a city wipes that city. StateName needs the explicit notification below because
        /// its auto-property raises none.
        /// </summary>
        public void SetStateValues(State state)
        {
            StateId = state.Id;
            StateName = state.Name;

            OnPropertyChanged(nameof(StateName));

            // SaveCommand is typed as ICommand and can be set from outside; the cast assumes it
            // holds a Xamarin.Forms Command. ChangeCanExecute makes bound controls re-query
            // whether Save can run.
            if (SaveCommand != null)
            {
                ((Command)SaveCommand).ChangeCanExecute();
            }
        }

        public void SetCityValues(City city)
        {
            // MunicipalityId is set first, which clears the sector; the selected state is left as
            // it is.
            MunicipalityId = city.Id;
            CityName = city.Name;

            OnPropertyChanged(nameof(CityName));

            if (SaveCommand != null)
            {
                ((Command)SaveCommand).ChangeCanExecute();
            }
        }

        public void SetNeighborhoodValues(Neighborhood Neighborhood)
        {
            // This is the lowest address level, so nothing below it is cleared.
            SectorId = Neighborhood.Id;
            SectorName = Neighborhood.Name;

            OnPropertyChanged(nameof(SectorName));

            if (SaveCommand != null)
            {
                ((Command)SaveCommand).ChangeCanExecute();
            }
        }
        #endregion
    }
}
