/*
 * Code-behind for a Xamarin.Forms view whose layout is defined in XAML compiled at build time.
 */
using App2_2019.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditCardPaymentPage : ContentView
    {
        public CreditCardPaymentPage()
        {
            // Builds the XAML-declared elements, so named children stay null until this call runs.
            InitializeComponent();
        }
    }
}
