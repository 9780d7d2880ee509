/*
 * Code-behind for a Xamarin.Forms content page whose whole layout comes from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserAddressPage : ContentPage
    {
        public UserAddressPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
