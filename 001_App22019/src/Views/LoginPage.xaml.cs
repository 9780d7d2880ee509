/*
 * Xamarin.Forms login page whose constructor only loads its XAML-defined layout.
 */
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            // Named XAML elements stay null until this runs.
            InitializeComponent();
        }
    }
}
