/*
 * Entry code-behind that, when input completes, runs the bound component's search command with its
 * search text.
 */
using App2_2019.ViewModels.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomIconEntry : ContentView
    {
        public CustomIconEntry()
        {
            InitializeComponent();
        }
        private void CustomEntry_Completed(object sender, System.EventArgs e)
        {
            // The binding context must be a FeaturedItemListComponent; any other type makes this
            // cast throw.
            var bindingContext = (FeaturedItemListComponent)BindingContext;
            bindingContext.SearchCommand.Execute(bindingContext.SearchText);
        }
    }
}
