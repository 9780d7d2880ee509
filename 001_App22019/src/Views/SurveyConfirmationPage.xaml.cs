/*
 * Code-behind for a content page whose constructor only builds the controls declared in its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SurveyConfirmationPage : ContentPage
    {
        public SurveyConfirmationPage()
        {
            InitializeComponent();
        }
    }
}
