/*
 * A reusable view whose layout comes entirely from its paired XAML, compiled ahead of time.
 */
using App2_2019.ViewModels.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumericEntryControl : ContentView
    {
        public NumericEntryControl()
        {
            // Builds the child elements declared in XAML; skipping it leaves the view empty.
            InitializeComponent();
        }
    }
}
