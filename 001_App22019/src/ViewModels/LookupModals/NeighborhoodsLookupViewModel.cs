/*
 * Backs a modal picker of neighborhoods within a given state and city. It loads all of them on
 * construction and reloads through SearchCommand or when SearchText is cleared. Each load raises
 * IsLoading, empties Neighborhoods, fetches matches from AddressFactory for both ids and the
 * search text, then clears the flag. A non-null selection raises OnNeighborhoodSelected and then
 * pops the modal.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using App2_2019.Services;
using App2_2019.ViewModels.Components.Commands;
using Xamarin.Forms;

namespace App2_2019.ViewModels.LookupModals
{
    public class NeighborhoodsLookupViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Both ids are stored before the first load, which passes them to AddressFactory along
        /// with the search text.
        /// </summary>
        public NeighborhoodsLookupViewModel( string stateId, string cityId )
        {
            StateId = stateId;
            CityId = cityId;
            Neighborhoods = new ObservableCollection< Models.Neighborhood >();
            SearchCommand = new Command( GetNeighborhoods );
            CloseCommand = new CloseModalCommand();
            GetNeighborhoods();
        }

        string CityId;
        string StateId;
        public event System.EventHandler< Models.Neighborhood > OnNeighborhoodSelected;
        public ObservableCollection< Models.Neighborhood > Neighborhoods { get; }

        public Models.Neighborhood selectedItem;
        public Models.Neighborhood SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                OnPropertyChanged();
                // A null assignment only updates the binding; a real pick notifies the subscriber
                // first and then closes the modal.
                if ( value != null )
                {
                    OnNeighborhoodSelected( this, value );
                    App.Navigation.PopModalAsync();
                }
            }
        }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged( [ CallerMemberName ] string propertyName = "" ) => PropertyChanged?.Invoke( this, new System.ComponentModel.PropertyChangedEventArgs( propertyName ) );

        public string searchText;
        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                searchText = value;
                // A blank search box reloads the full list immediately; typed text waits for
                // SearchCommand. The field is set before the reload so the fetch sees the new
                // value.
                if( string.IsNullOrWhiteSpace( value ) ) GetNeighborhoods();
                OnPropertyChanged();
            }
        }
        public CloseModalCommand CloseCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        bool isLoading;
        public bool IsLoading
        {
            get
            {
                return isLoading;
            }
            set
            {
                isLoading = value;
                OnPropertyChanged();
            }
        }
        async void GetNeighborhoods()
        {
            // The flag is raised before the list is cleared so a bound indicator shows for the
            // whole fetch. It is reset on the success path and again after a handled exception, so
            // a failure does not leave the indicator on.
            IsLoading = true;
            try
            {
                Neighborhoods.Clear();
                // SearchText is passed as it is, so it is null on the first load before the user
                // types anything.
                var hoods = await AddressFactory.GetNeighborhoods( StateId, CityId, SearchText );
                if( hoods.Any() )
                    hoods.ForEach( x => Neighborhoods.Add( x ) );
                IsLoading = false;
            }
            catch ( System.Exception e )
            {
                App.Instance.HandleException( e );
                IsLoading = false;
            }
        }
    }
}
