/*
 * Edits the user profile that AccountFactory returns. GetUserInfo fills the bindable properties,
 * and the state, city and neighborhood lookups write their picks back through the matching setter
 * methods. UpdateUser validates the fields, sends them as a User built by GetUser and leaves the
 * page on success. StateId, MunicipalityId and SectorId form a chain in which setting a higher
 * level clears the levels below it. IsLoading keeps GetUserInfo and UpdateUser from overlapping.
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
    public class UserProfileViewModel : BaseViewModel, IStatesLookupCaller, ICitiesLookupCaller, INeighborhoodsLookupCaller
    {
        public UserProfileViewModel()
        {
            Title = StartupResources.EditUserProfilePageTitle;
            SaveCommand = new Command(UpdateUser);

            StatesLookupCommand = new StatesLookupCommand();
            // Selections from the three lookups are routed into the matching setter methods below.
            StatesLookupCommand.OnStateSelected += (o, e) => { SetStateValues(e); };

            CitiesLookupCommand = new CitiesLookupCommand();
            CitiesLookupCommand.OnCitySelected += (o, e) => { SetCityValues(e); };

            // Unlike the other two lookups, this one is given this view model.
            NeighborhoodsLookupCommand = new NeighborhoodsLookupCommand(this);
            NeighborhoodsLookupCommand.OnNeighborhoodSelected += (o, e) => SetNeighborhoodValues(e);

            ContinueCommand = new Command(() =>
            {
                Position = 1;
            });

            // Holds one view whose BindingContext is this view model, so its fields bind straight
            // to the properties below.
            Pages = new List<View>
            {
                new EditProfilePersonalInfoView { BindingContext = this }
            };
        }

        public List<string> PageHeaders { get; set; }
        public IEnumerable<View> Pages { get; set; }
        /// <summary>
        /// Only sets Position to 1, which bound views read through the change notice the setter
        /// raises.
        /// </summary>
        public Command ContinueCommand { get; }

        private int position = 0;
        public int Position { get => position; set { position = value; OnPropertyChanged(nameof(Position)); } }


        public StatesLookupCommand StatesLookupCommand { get; set; }
        public CitiesLookupCommand CitiesLookupCommand { get; set; }
        public NeighborhoodsLookupCommand NeighborhoodsLookupCommand { get; set; }

        bool isLoading;
        public bool IsLoading { get => isLoading; set { isLoading = value; OnPropertyChanged(nameof(IsLoading)); } }

        /// <summary>
        /// These raise no change notice; they are copied from the loaded user into GetUser without
        /// being changed by this class.
        /// </summary>
        public int CustomerId { get; set; }
        public string UserId { get; set; }
        public string Role { get; set; }

        private string userName;
        public string UserName { get => userName; set { userName = value; OnPropertyChanged(nameof(UserName)); } }

        private string firstName;
        public string FirstName { get => firstName; set { firstName = value; OnPropertyChanged(nameof(FirstName)); } }

        private string lastName;
        public string LastName { get => lastName; set { lastName = value; OnPropertyChanged(nameof(LastName)); } }

        private string password;
        public string Password { get => password; set { password = value; OnPropertyChanged(nameof(Password)); } }

        private string email;
        public string Email { get => email; set { email = value; OnPropertyChanged(nameof(Email)); } }

        private string address;
        public string Address { get => address; set { address = value; OnPropertyChanged(nameof(Address)); } }

        private string address2;
        public string Address2 { get => address2; set { address2 = value; OnPropertyChanged(nameof(Address2)); } }

        private string homePhoneNumber;
        public string HomePhoneNumber { get => homePhoneNumber; set { homePhoneNumber = value; OnPropertyChanged(nameof(HomePhoneNumber)); } }

        private string cellPhoneNumber;
        public string CellPhoneNumber { get => cellPhoneNumber; set { cellPhoneNumber = value; OnPropertyChanged(nameof(CellPhoneNumber)); } }

        private string document_id;
        public string Document_Id { get => document_id; set { document_id = value; OnPropertyChanged(nameof(Document_Id)); } }

        private string telbelorCard;
        public string TelbelorCard { get => telbelorCard; set { telbelorCard = value; OnPropertyChanged(nameof(TelbelorCard)); } }

        private string fax;
        public string Fax { get => fax; set { fax = value; OnPropertyChanged(nameof(Fax)); } }

        public int SocialAccountType { get; set; }
        public string SocialAccountToken { get; set; }

        private string stateId;
        /// <summary>
        /// Choosing a state clears MunicipalityId and CityName, and through MunicipalityId also
        /// SectorId and SectorName, so a new state never keeps a city or sector from the old one.
        /// </summary>
        public string StateId { get => stateId; set { stateId = value; MunicipalityId = ""; CityName = ""; OnPropertyChanged(nameof(StateId)); OnPropertyChanged(nameof(CityName)); } }

        private string stateName;
        public string StateName { get => stateName; set { stateName = value; OnPropertyChanged(nameof(StateName)); } }

        private string sectorId;
        public string SectorId { get => sectorId; set { sectorId = value; OnPropertyChanged(nameof(SectorId)); } }

        private string sectorName;
        public string SectorName { get => sectorName; set { sectorName = value; OnPropertyChanged(nameof(SectorName)); } }

        private string cityName;
        public string CityName { get => cityName; set { cityName = value; OnPropertyChanged(nameof(CityName)); } }

        public System.Windows.Input.ICommand SaveCommand { get; set; }

        private string municipalityId;
        /// <summary>
        /// Clears the sector whenever the city changes, so it must be set before SectorId when
        /// loading values.
        /// </summary>
        public string MunicipalityId { get => municipalityId; set { municipalityId = value; SectorId = ""; SectorName = ""; OnPropertyChanged(nameof(MunicipalityId)); OnPropertyChanged(nameof(SectorName)); } }

        public async void UpdateUser()
        {
            // A second call while a save or load is running is dropped.
            if (IsLoading)
                return;

            try
            {
                IsLoading = true;

                // If validation fails, the messages are shown and nothing is sent; the finally
                // block still resets IsLoading.
                if (!ValidatePersonalInfo())
                {
                    DisplayValidationMessage();
                    return;
                }

                await AccountFactory.UpdateUserInfo(GetUser());

                // Leaves the page only after the update succeeds; on an exception the user stays
                // on the form.
                await App.Navigation.PopAsync();
            }
            catch (Exception e)
            {
                // Request failures go to App.HandleConnectionException and leave the form filled.
                await App.HandleConnectionException(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// City carries MunicipalityId and State carries StateId; the state and city names are not
        /// sent, while SectorName is. Document_Id goes out as held, with the dashes
        /// GetFormatedDocumentId added.
        /// </summary>
        private User GetUser()
        {
            return new User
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
                Document_id = Document_Id,
                TelbelorCard = TelbelorCard,
                Fax = Fax,
                SocialAccountType = SocialAccountType,
                SocialAccountToken = SocialAccountToken,
                City = MunicipalityId,
                State = StateId,
                SectorId = SectorId,
                SectorName = SectorName
            };
        }


        /// <summary>
        /// Loads the profile into the form; each property setter raises its change notice, so bound
        /// fields update as they are assigned.
        /// </summary>
        public async void GetUserInfo()
        {
            if (IsLoading)
                return;

            try
            {
                IsLoading = true;

                User user = await AccountFactory.GetUserInfo();

                // A null user leaves every field as it was.
                if (user != null)
                {
                    CustomerId = user.CustomerId;
                    UserId = user.UserId;
                    Role = user.Role;
                    UserName = user.UserName;
                    FirstName = user.FirstName;
                    LastName = user.LastName;
                    Password = user.Password;
                    Email = user.Email;
                    Address = user.Address;
                    Address2 = user.Address2;
                    HomePhoneNumber = user.HomePhoneNumber;
                    CellPhoneNumber = user.CellPhoneNumber;
                    // Stored with dashes, so an 11-digit value passes the 13-character check in
                    // ValidatePersonalInfo.
                    Document_Id = GetFormatedDocumentId(user.Document_id);
                    TelbelorCard = user.TelbelorCard;
                    Fax = user.Fax;
                    SocialAccountType = user.SocialAccountType;
                    SocialAccountToken = user.SocialAccountToken;
                    // The order matters: StateId clears the city and sector, and MunicipalityId
                    // clears the sector, so each level must be set after the one above it or its
                    // value would be wiped.
                    StateId = user.State;
                    StateName = user.StateName;
                    MunicipalityId = user.City;
                    CityName = user.CityName;
                    SectorId = user.SectorId;
                    SectorName = user.SectorName;
                }
            }
            catch (Exception e)
            {
                await App.HandleConnectionException(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Puts a dash before the characters at index 3 and 10. For example, 11 digits
        /// "00112345678" become "001-1234567-8", which is 13 characters long, the length the
        /// validation expects. Null or blank input gives an empty string.
        /// </summary>
        private string GetFormatedDocumentId(string document_id)
        {
            if (string.IsNullOrWhiteSpace(document_id))
                return string.Empty;

            string text = "";
            for (int i = 0; i < document_id.Length; i++)
            {
                if (i == 3 || i == 10)
                    text += "-";
                text += document_id[i].ToString();
            }

            return text;
        }

        public void SetStateValues(State state)
        {
            // Setting StateId first clears the city and sector chosen before.
            StateId = state.Id;
            StateName = state.Name;
            OnPropertyChanged(nameof(StateName));
        }

        public void SetCityValues(City city)
        {
            // Clears the previously chosen neighborhood before the new city is stored.
            MunicipalityId = city.Id;
            CityName = city.Name;
            OnPropertyChanged(nameof(CityName));
        }

        public void SetNeighborhoodValues(Neighborhood Neighborhood)
        {
            // Unlike the state and city, this level clears nothing below it.
            SectorId = Neighborhood.Id;
            SectorName = Neighborhood.Name;
            OnPropertyChanged(nameof(SectorName));
        }

        private bool ValidatePersonalInfo()
        {
            // Cleared first so messages from an earlier attempt do not linger; every failed rule
            // then adds its own message, so several can be shown at once.
            Errors.Clear();

            // The user name is the email address: blank and badly formed values get different
            // messages.
            if (string.IsNullOrWhiteSpace(UserName))
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Email"));
            else
                if (!IsValidEmail(UserName))
                    Errors.Add(string.Format(StartupResources.InvalidEmailErrorMessage, "Email"));

            if (string.IsNullOrWhiteSpace(FirstName))
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Nombre"));

            if (string.IsNullOrWhiteSpace(LastName))
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Apellido"));

            // Cédula is optional, but when given it must be 13 characters long, which the dashed
            // form of 11 digits meets.
            if (!string.IsNullOrWhiteSpace(Document_Id))
                if (Document_Id.Length != 13)
                    Errors.Add(string.Format(StartupResources.InvalidFormatErrorMessage, "Cédula"));

            // A QuadeRix card number requires a Cédula as well, and must itself be 13 characters
            // long.
            if (!string.IsNullOrWhiteSpace(TelbelorCard) && string.IsNullOrWhiteSpace(Document_Id))
                Errors.Add("Para registrar su QuadeRix también debe específicar su Cédula");

            if (!string.IsNullOrWhiteSpace(TelbelorCard))
                if (TelbelorCard.Length != 13)
                    Errors.Add(string.Format(StartupResources.InvalidFormatErrorMessage, "No. Tarjeta QuadeRix"));

            // The home phone is required and must pass IsValidPhone.
            if (string.IsNullOrWhiteSpace(HomePhoneNumber))
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Teléfono"));
            else
                if (!IsValidPhone(HomePhoneNumber))
                    Errors.Add(string.Format(StartupResources.InvalidPhoneErrorMessage, "Teléfono"));

            // True only when no rule added a message.
            return !Errors.Any();
        }
    }
}
