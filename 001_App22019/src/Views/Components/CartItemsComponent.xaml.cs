/*
 * Code-behind for a XAML content view whose markup is compiled at build time.
 */
namespace App2_2019.Views.Components
{
	using Xamarin.Essentials;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CartItemsComponent : ContentView
	{
		public CartItemsComponent()
		{
			// Builds the child elements declared in the paired XAML.
			InitializeComponent();
		}
	}
}
