
/*
 * A reusable Xamarin.Forms view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageCheckPropertyView : ContentView
    {
        public PageCheckPropertyView()
        {
            // Builds the XAML-defined children, so it must run before any are used.
            InitializeComponent();
        }
    }
}
