/*
 * Code-behind for a XAML content view whose constructor only builds its markup-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TelbelorMenuComponentView : ContentView
    {
		public TelbelorMenuComponentView()
		{
			// Builds the elements declared in the paired XAML markup.
			InitializeComponent();
		}
    }
}
