/*
 * Code-behind for a Xamarin.Forms page whose layout comes entirely from build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views.LookupModals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DateTimePickerModalPage : ContentPage
    {
        public DateTimePickerModalPage()
        {
            // Builds the XAML-declared controls; they are unavailable before this call.
            InitializeComponent();
        }
    }
}
