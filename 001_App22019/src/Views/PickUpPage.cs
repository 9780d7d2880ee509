/*
 * Code-behind for the pickup page: whenever the page appears, it asks its PickupPageViewModel to
 * load branches. Focusing the pickup time or contact field runs a view-model command instead of
 * opening the field for editing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App2_2019.Helpers;
using App2_2019.ViewModels;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickUpPage : ContentPage
    {
        public PickUpPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The pattern match skips loading when BindingContext is null or another type.
            if (BindingContext is PickupPageViewModel viewModel)
            {
                viewModel.LoadBranches();
            }
        }

        private void PickupTime_Focused(object sender, FocusEventArgs e)
        {
            ((PickupPageViewModel)BindingContext).DateTimePickerCommand.Execute(null);
            // Dropping focus lets a later tap focus the field again and rerun the command.
            PickupTime.Unfocus();
        }

        private void PickupContact_Focused(object sender, FocusEventArgs e)
        {
            ((PickupPageViewModel)BindingContext).AdditionalPickupContactCommand.Execute(null);
            PickupContact.Unfocus();
        }
    }
}
