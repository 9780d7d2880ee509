/*
 * Code-behind for a Xamarin.Forms content view whose layout is declared in compiled XAML.
 */
using Xamarin.Forms.Xaml;

namespace App2_2019.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class DeliveryMethodPropertyComponent : Xamarin.Forms.ContentView
    {
        public DeliveryMethodPropertyComponent()
        {
            // Builds the children declared in the XAML; elements named there stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
