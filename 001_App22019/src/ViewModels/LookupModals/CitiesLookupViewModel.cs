/*
 * Backs a modal picker of cities for one state. The constructor loads the full list, and later
 * loads run through SearchCommand or when SearchText becomes blank. Each load empties Cities and
 * refills it from AddressFactory, using the stored state id and the current search text. Picking a
 * city raises OnCitySelected and then pops the modal, so the caller gets the choice before the
 * page closes.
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
    public class CitiesLookupViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// StateId and Cities are assigned before the first load because GetCities reads the id and
        /// clears the collection.
        /// </summary>
        public CitiesLookupViewModel( string stateId )
        {
            StateId = stateId;
            Cities = new ObservableCollection< Models.City >();
            SearchCommand = new Command( GetCities );
            CloseCommand = new CloseModalCommand();
            GetCities();
        }

        string StateId;
        public ObservableCollection< Models.City > Cities { get; }

        public event System.EventHandler< Models.City > OnCitySelected;

        public Models.City selectedItem;
        public Models.City SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                OnPropertyChanged();
                // Only a non-null pick notifies and closes the modal; a null assignment, such as a
                // list clearing its selection, just updates the binding.
                if ( value != null )
                {
                    OnCitySelected( this, value );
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
                // Clearing the box restores the unfiltered list at once, while non-blank text is
                // applied only when SearchCommand runs. The field is written first so the reload
                // reads the new value.
                if( string.IsNullOrWhiteSpace( value ) ) GetCities();
                OnPropertyChanged();
            }
        }

        public CloseModalCommand CloseCommand { get; set; }

        public ICommand SearchCommand { get; set; }

        public event System.EventHandler CanExecuteChanged;
        async void GetCities()
        {
            try
            {
                // The list is emptied before the await, so it stays empty until results arrive. If
                // the fetch throws, the app-wide handler gets the exception and the list stays
                // empty.
                Cities.Clear();
                var cities = await AddressFactory.GetCities( StateId, SearchText );
                if( cities.Any() )
                    cities.ForEach( x => Cities.Add( x ) );
            }
            catch ( System.Exception e )
            {
                App.Instance.HandleException( e );
            }
        }
    }
}
