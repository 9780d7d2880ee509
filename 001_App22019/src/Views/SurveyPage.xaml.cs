/*
 * Code-behind for a content page whose XAML is compiled at build time.
 */
using App2_2019.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class SurveyPage : ContentPage
	{
		public SurveyPage ()
		{
			// Builds the controls declared in the page's XAML.
			InitializeComponent ();
		}
	}
}
