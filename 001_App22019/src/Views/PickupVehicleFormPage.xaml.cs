/*
 * Code-behind for a build-time-compiled XAML page whose constructor loads its markup.
 */
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PickupVehicleFormPage
	{
		public PickupVehicleFormPage()
		{
			InitializeComponent();
		}
	}
}
