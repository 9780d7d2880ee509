/*
 * Code-behind for a Xamarin.Forms content view laid out in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CarouselComponentView : ContentView
	{
		public CarouselComponentView ()
		{
			// Builds the XAML-declared children; without it the view renders empty.
			InitializeComponent ();
		}
	}
}
