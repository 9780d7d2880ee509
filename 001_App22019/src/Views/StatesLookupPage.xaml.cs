/*
 * Xamarin.Forms page whose layout comes from compiled XAML, exposing a settable collection of
 * strings.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StatesLookupPage : ContentPage
	{
		public ObservableCollection<string> Items { get; set; }
		public StatesLookupPage()
		{
			// Builds the controls declared in the page's XAML markup.
			InitializeComponent();
		}
	}
}
