/*
 * Code-behind for a Xamarin.Forms page laid out in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        public ProfilePage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
