/*
 * Xamarin.Forms content view whose layout is defined in XAML and compiled at build time.
 */
using App2_2019.Helpers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagePropertyView : ContentView
    {
        public PagePropertyView()
        {
            // Builds the XAML-declared content; elements named in XAML stay null until this runs.
            InitializeComponent();
        }
    }
}
