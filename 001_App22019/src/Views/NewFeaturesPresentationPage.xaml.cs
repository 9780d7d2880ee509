/*
 * Swaps the carousel page's close label between "Cerrar" on the last image and "Omitir" before it,
 * rechecked on each carousel property change.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App2_2019.ViewModels.Components.Commands;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using System.ComponentModel;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewFeaturesPresentationPage : ContentPage
    {
        public NewFeaturesPresentationPage()
        {
            InitializeComponent();
        }

        void imageCarousel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindingContext != null)
            {
                // A binding context of any other type makes this cast throw.
                var viewModel = (ShowNewFeaturesCommand)BindingContext;
                // With three images, only position 2 matches; an empty list gives -1, so the label
                // stays "Omitir".
                if (imageCarousel.Position == viewModel.Images.Count - 1)
                {
                    closeLabel.Text = "Cerrar";
                }
                else
                {
                    closeLabel.Text = "Omitir";
                }
            }
        }
    }
}
