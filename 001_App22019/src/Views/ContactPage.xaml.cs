// Code-behind of the contact form: creates the ContactViewModel and loads the subject types once.
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPage : ContentPage
    {
        public ContactPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // GetSubjectTypes appends to the list, so it runs only on the first appearance.
            if (BindingContext == null)
            {
                BindingContext = new ContactViewModel();
                ((ContactViewModel)BindingContext).GetSubjectTypes();
            }
        }
    }
}
