/*
 * A Xamarin.Forms view that opens a lookup when the state, city or neighborhood field gets focus.
 * Each handler casts BindingContext to the matching lookup-caller interface, runs its command,
 * then unfocuses the field, so the binding context must implement each interface used.
 */
using App2_2019.ViewModels.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileAddressInfoView : ContentView
    {
        public ProfileAddressInfoView()
        {
            InitializeComponent();
        }

        private void StateName_Focused(object sender, FocusEventArgs e)
        {
            ((IStatesLookupCaller)BindingContext).StatesLookupCommand.Execute(null);
            // Unfocusing lets a later tap focus the field again and reopen the lookup.
            StateName.Unfocus();
        }

        private void CityName_Focused(object sender, FocusEventArgs e)
        {
            var Context = ((ICitiesLookupCaller)BindingContext);

            // Only the city lookup gets a parameter, the context's StateId.
            Context.CitiesLookupCommand.Execute(Context.StateId);
            CityName.Unfocus();
        }

        private void SectorName_Focused(object sender, FocusEventArgs e)
        {
            ((INeighborhoodsLookupCaller)BindingContext).NeighborhoodsLookupCommand.Execute(null);
            SectorName.Unfocus();
        }
    }
}
