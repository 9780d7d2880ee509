// Code-behind of the profile editor: creates the UserProfileViewModel and loads the user once.
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfilePage : ContentPage
    {
        public EditProfilePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Only the first appearance loads the profile, so edits survive a return to the page.
            if (BindingContext == null)
            {
                BindingContext = new UserProfileViewModel();
                ((UserProfileViewModel)BindingContext).GetUserInfo();
            }
        }
    }
}
