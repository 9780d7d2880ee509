/*
 * Code-behind for a XAML-compiled ContentView; the layout lives in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateProfilePersonalInfoView : ContentView
    {
        public CreateProfilePersonalInfoView()
        {
            // Builds the XAML-defined layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
