/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App2_2019.Views;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmCreditCardPage : ContentPage
    {
        public ConfirmCreditCardPage()
        {
            // Builds the XAML-defined content; named elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
