using System;
using App2_2019.ViewModels.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BetaConfirmationPage : ContentPage
    {
        int RandomNumber { get; set; }

        public BetaConfirmationPage()
        {
            InitializeComponent();

            versionLbl.Text = DependencyService.Get<IVersionInfo>().GetVersionNumber();

            var rnd = new Random();
            // Next's upper bound is exclusive, so the code ranges from 999 to 9999 and may have
            // three digits, for example 999.
            RandomNumber = rnd.Next(999, 10000);
            codeLbl.Text = "Codigo de Confirmación: " + RandomNumber;

            // Lets XAML bindings on this page resolve against the page's own properties.
            BindingContext = this;
        }

        internal Command ConfirmCommand { get; set; }

        void ConfirmCode()
        {
            // The match is exact and untrimmed, so typing " 1234" for code 1234 fails and shows
            // the alert.
            if (!string.IsNullOrWhiteSpace(codeTxt.Text) && codeTxt.Text.Equals(RandomNumber.ToString()))
            {
                App.Instance.SetHomePage();
            }
            else
            {
                App.Instance.MainPage.DisplayAlert("Incorrecto", "El código que ha insertado no es correcto.", "OK");
            }
        }

        /// <summary>
        /// Entering text and finishing input runs the same confirmation as ConfirmCode.
        /// </summary>
        void codeTxt_Completed(object sender, EventArgs e)
        {
            ConfirmCode();
        }
    }
}
