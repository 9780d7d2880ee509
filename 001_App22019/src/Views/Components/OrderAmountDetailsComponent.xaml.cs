/*
 * Code-behind for a reusable Xamarin.Forms view whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderAmountDetailsComponent : ContentView
    {
        public OrderAmountDetailsComponent()
        {
            // Builds the XAML-declared children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
