/*
 * Builds the page's XAML-defined content, then binds it to a new AboutViewModel.
 */
#pragma warning disable 1591

namespace App2_2019.Views {
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class AboutUsPage : global::Xamarin.Forms.ContentPage {
		
		public AboutUsPage () 
		{
			InitializeComponent ();
			// Each page instance gets its own view model, which the page's XAML bindings read
			// from.
			BindingContext = new ViewModels.AboutViewModel();
		}
	}
}
#pragma warning restore 1591
