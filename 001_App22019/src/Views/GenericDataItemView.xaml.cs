/*
 * Code-behind for a Xamarin.Forms view compiled from XAML; its constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericDataItemView : ContentView
    {
        public GenericDataItemView()
        {
            // Builds the controls declared in XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
