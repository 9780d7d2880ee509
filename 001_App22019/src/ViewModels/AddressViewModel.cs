// One shipping address: a row of the delivery address list and the form of CreateAddressPage.
using System.Linq;
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.ViewModels.Components;
using App2_2019.ViewModels.Components.Commands;
using App2_2019.ViewModels.Interfaces;

namespace App2_2019.ViewModels
{
    /// <summary>
    /// Acts as both a list row and the CreateAddressPage form. The three lookup commands send the
    /// chosen state, city and sector back through their events into the Set…Values methods, and
    /// GetAddress maps the fields onto the API's Address.
    /// </summary>
    public class AddressViewModel : BaseViewModel, IStatesLookupCaller, ICitiesLookupCaller, INeighborhoodsLookupCaller
    {
        #region properties
        private string addressName;
        private string stateId;
        private string stateName;
        /// <summary>
        /// Holds the id of the city; the API calls this level municipality, while the lookups call
        /// it city.
        /// </summary>
        private string municipalityId;
        private string cityName;
        /// <summary>
        /// 0 stands for no sector chosen, and ValidateAddress reports it as missing.
        /// </summary>
        private int neighborhoodId;
        private string neighborhoodName;
        private string street;
        private string number;
        private string phone;
        private string postalCode;
        private string reference;
        #endregion

        #region encapsulation
        /// <summary>
        /// Carried into GetAddress, where UpdateAddress puts it in the request path.
        /// </summary>
        public int ShippingAddressId { get; set; }
        public bool IsEditing { get; set; }
        public string Alert { get; set; }
        public string AddressName
        {
            get => addressName;
            set
            {
                addressName = value;
                OnPropertyChanged(nameof(AddressName));
            }
        }
        public string StateId
        {
            get => stateId;
            set
            {
                stateId = value;
                OnPropertyChanged(nameof(StateId));
            }
        }
        public string StateName
        {
            get => stateName;
            set
            {
                stateName = value;
                OnPropertyChanged(nameof(StateName));
            }
        }
        public string MunicipalityId
        {
            get => municipalityId;
            set
            {
                municipalityId = value;
                OnPropertyChanged(nameof(MunicipalityId));
            }
        }
        public string CityName
        {
            get => cityName;
            set
            {
                cityName = value;
                OnPropertyChanged(nameof(CityName));
            }
        }
        public int NeighborhoodId
        {
            get => neighborhoodId;
            set
            {
                neighborhoodId = value;
                OnPropertyChanged(nameof(NeighborhoodId));
            }
        }
        public string NeighborhoodName
        {
            get => neighborhoodName;
            set
            {
                neighborhoodName = value;
                OnPropertyChanged(nameof(NeighborhoodName));
            }
        }
        public string Street
        {
            get => street;
            set
            {
                street = value;
                OnPropertyChanged(nameof(Street));
            }
        }
        public string Number
        {
            get => number;
            set
            {
                number = value;
                OnPropertyChanged(nameof(Number));
            }
        }
        public string Phone
        {
            get => phone;
            set
            {
                phone = value;
                OnPropertyChanged(nameof(Phone));
            }
        }
        public string PostalCode
        {
            get => postalCode;
            set
            {
                postalCode = value;
                OnPropertyChanged(nameof(PostalCode));
            }
        }
        public string Reference
        {
            get => reference;
            set
            {
                reference = value;
                OnPropertyChanged(nameof(Reference));
            }
        }
        /// <summary>
        /// Trim drops the stray space when Street or Number is empty, and blank parts are skipped
        /// so no empty commas appear; Street "Calle A", Number "", sector "B", city "C" and an
        /// empty state give "Calle A, B, C".
        /// </summary>
        public string DisplayableFullAddress
        {
            get
            {
                var parts = new[] { $"{Street} {Number}".Trim(), NeighborhoodName, CityName, StateName };
                return string.Join(", ", parts.Where(x => !string.IsNullOrWhiteSpace(x)));
            }
        }
        /// <summary>
        /// The navbar is given the page title once, at construction.
        /// </summary>
        public OnlyTitleNavbarComponent OnlyTitleNavbar { get; }
        #endregion

        #region commands
        public SaveAddressCommand SaveCommand { get; }
        public StatesLookupCommand StatesLookupCommand { get; }
        public CitiesLookupCommand CitiesLookupCommand { get; }
        public NeighborhoodsLookupCommand NeighborhoodsLookupCommand { get; }
        #endregion

        public AddressViewModel(bool isEditing)
        {
            IsEditing = isEditing;
            Title = "Dirección";
            OnlyTitleNavbar = new OnlyTitleNavbarComponent(Title);
            SaveCommand = new SaveAddressCommand();
            StatesLookupCommand = new StatesLookupCommand();
            // Selections come back through events, and each handler copies the picked item into
            // the form through the matching Set…Values method.
            StatesLookupCommand.OnStateSelected += (o, e) => SetStateValues(e);
            CitiesLookupCommand = new CitiesLookupCommand();
            CitiesLookupCommand.OnCitySelected += (o, e) => SetCityValues(e);
            // Only this lookup receives the view model itself, as the INeighborhoodsLookupCaller
            // that exposes StateId and MunicipalityId.
            NeighborhoodsLookupCommand = new NeighborhoodsLookupCommand(this);
            NeighborhoodsLookupCommand.OnNeighborhoodSelected += (o, e) => SetNeighborhoodValues(e);
        }

        /// <summary>
        /// A new province empties the municipality and the sector, and a new municipality empties
        /// the sector, since both belong to the earlier choice.
        /// </summary>
        public void SetStateValues(State state)
        {
            StateId = state.Id;
            StateName = state.Name;
            // These are cleared to empty strings; ValidateAddress treats those as missing, so the
            // form fails validation until a new city and sector are picked.
            MunicipalityId = "";
            CityName = "";
            NeighborhoodId = 0;
            NeighborhoodName = "";
        }

        /// <summary>
        /// Keeps the state and resets only the sector, which hangs from the city.
        /// </summary>
        public void SetCityValues(City city)
        {
            MunicipalityId = city.Id;
            CityName = city.Name;
            NeighborhoodId = 0;
            NeighborhoodName = "";
        }

        public void SetNeighborhoodValues(Neighborhood neighborhood)
        {
            // The lookup gives the sector id as text; int.Parse throws FormatException for text
            // that is not a whole number, and an id of "0" would read as no sector.
            NeighborhoodId = int.Parse(neighborhood.Id);
            NeighborhoodName = neighborhood.Name;
        }

        /// <summary>
        /// Clears Errors first, so each call reports only the current problems. Código Postal and
        /// Referencia are optional.
        /// </summary>
        public bool ValidateAddress()
        {
            Errors.Clear();

            if (string.IsNullOrWhiteSpace(AddressName))
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Nombre Dirección"));
            if (string.IsNullOrWhiteSpace(StateId))
                Errors.Add(string.Format(StartupResources.NoSelectedPropertyErrorMessage, "Provincia"));
            if (string.IsNullOrWhiteSpace(MunicipalityId))
                Errors.Add(string.Format(StartupResources.NoSelectedPropertyErrorMessage, "Municipio"));
            // The sector is an int and is checked against 0, while province and municipality are
            // checked as blank strings.
            if (NeighborhoodId == 0)
                Errors.Add(string.Format(StartupResources.NoSelectedPropertyErrorMessage, "Sector"));
            if (string.IsNullOrWhiteSpace(Street))
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Calle"));
            if (string.IsNullOrWhiteSpace(Number))
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Número"));
            // Only blankness is checked here; the format check IsValidPhone of the base class is
            // not applied.
            if (string.IsNullOrWhiteSpace(Phone))
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Teléfono"));

            // True only when no check above added a message; the caller can then show Errors
            // through DisplayValidationMessage.
            return !Errors.Any();
        }

        public Address GetAddress()
        {
            // Maps the form onto the API names: State becomes Province, City becomes Municipality
            // and Neighborhood becomes Sector, while ShippingAddressId carries through so that an
            // update targets the same record.
            return new Address
            {
                ShippingAddressId = ShippingAddressId,
                AddressName = AddressName,
                ProvinceId = StateId,
                ProvinceName = StateName,
                MunicipalityId = MunicipalityId,
                MunicipalityName = CityName,
                SectorId = NeighborhoodId,
                SectorName = NeighborhoodName,
                Street = Street,
                Number = Number,
                Phone = Phone,
                PostalCode = PostalCode,
                Reference = Reference
            };
        }
    }
}
