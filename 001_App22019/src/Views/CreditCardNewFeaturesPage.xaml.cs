/*
 * Sets the close label of a carousel page of card features to "Cerrar" on the last image and
 * "Omitir" on any other, re-checking whenever a carousel property changes.
 */
using App2_2019.ViewModels.Components.Commands.CreditCard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditCardNewFeaturesPage : ContentPage
    {
        public CreditCardNewFeaturesPage()
        {
            InitializeComponent();
        }

        private void imageCarousel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (this.BindingContext != null)
            {
                // The binding context must be a CreditCardNewFeaturesCommand, or this cast throws.
                CreditCardNewFeaturesCommand viewModel = (CreditCardNewFeaturesCommand)this.BindingContext;

                // With three images, only position 2 counts as the last.
                if (imageCarousel.Position == viewModel.Images.Count - 1)
                    closeLabel.Text = "Cerrar";
                else
                    closeLabel.Text = "Omitir";
            }
        }
    }
}
