/*
 * Backs a modal picker of states, with no parent filter. The constructor loads all states, and
 * later loads run from SearchCommand or when SearchText becomes blank. Each load empties States,
 * sets IsLoading, asks AddressFactory for states matching the search text and appends them. The
 * finally block clears IsLoading whether the fetch succeeds or fails. Selecting a state raises
 * OnStateSelected and then closes the modal.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using App2_2019.Services;
using App2_2019.ViewModels.Components.Commands;
using Xamarin.Forms;

namespace App2_2019.ViewModels.LookupModals
{
    public class StatesLookupViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        public StatesLookupViewModel()
        {
            States = new ObservableCollection< Models.State >();
            SearchCommand = new Command( GetStates );
            CloseCommand = new CloseModalCommand();
            GetStates();
        }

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
        public ObservableCollection< Models.State > States { get; }
        public event System.EventHandler< Models.State > OnStateSelected;

        public Models.State selectedItem;
        public Models.State SelectedItem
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
                // first and then pops the modal.
                if ( value != null )
                {
                    OnStateSelected( this, value );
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
                // Blank or whitespace text reloads immediately, and other text is applied only
                // through SearchCommand. The field is assigned first so the reload uses it.
                if( string.IsNullOrWhiteSpace( value ) ) GetStates();
                OnPropertyChanged();
            }
        }

        public CloseModalCommand CloseCommand { get; set; }

        public ICommand SearchCommand { get; set; }

        async void GetStates()
        {
            try
            {
                States.Clear();
                IsLoading = true;
                // Null or whitespace text becomes an empty string. The first load, where
                // SearchText is still null, and a cleared box therefore both send the same empty
                // filter.
                var state = await AddressFactory.GetStates( string.IsNullOrWhiteSpace( SearchText ) ? "" : SearchText );
                // A null result leaves the list empty instead of failing in ForEach.
                if( state != null )
                    state.ForEach( x => States.Add( x ) );
            }
            catch ( System.Exception e )
            {
                App.Instance.HandleException( e );
            }
            finally
            {
                IsLoading = false;
            }
        }
    }
}
