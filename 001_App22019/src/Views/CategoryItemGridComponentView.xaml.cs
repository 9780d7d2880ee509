/*
 * Code-behind for a content view whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryItemGridComponentView : ContentView
    {
        public CategoryItemGridComponentView()
        {
            // Loads the compiled XAML; elements named in markup stay null until this runs.
            InitializeComponent();
        }
    }
}
