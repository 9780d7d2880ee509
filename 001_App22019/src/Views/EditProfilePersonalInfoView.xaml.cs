/*
 * Code-behind for a Xamarin.Forms view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfilePersonalInfoView : ContentView
    {
        public EditProfilePersonalInfoView()
        {
            // Builds the controls declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
