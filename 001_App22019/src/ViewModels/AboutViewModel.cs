/*
 * Holds the about page's logo, phone number, website, app version and title, copied once in the
 * constructor from shared resources and the app. It also exposes commands to open the site, dial
 * the number and open the contact page.
 */
using System;
using System.Windows.Input;
using App2_2019.ViewModels.Components.Commands;
using Xamarin.Forms;
using System.Linq;
using App2_2019.Views;
using App2_2019.Resources;

namespace App2_2019.ViewModels
{
    public class AboutViewModel
    {
        public AboutViewModel()
        {
            ImageUrl = StartupResources.TelbelorHighResLogo;
            PhoneNumber = StartupResources.TelbelorPhoneNumber;
            WebSiteUrl = StartupResources.TelbelorWebSiteUrl;
            GoToUrlCommand = new GoToUrlCommand();
            PhoneDialerCommand = new PhoneDialerCommand();
            // Wraps ExecuteAsync so the command parameter reaches it unused.
            GoToContactCommand = new Command(ExecuteAsync);
            SystemVersion = App.SystemVersion;
            Title = StartupResources.AboutUsPageTitle;
        }

        public string Title { get; set; }

        public string ImageUrl { get; set; }

        public string PhoneNumber { get; set; }

        public string WebSiteUrl { get; set; }

        public string SystemVersion { get; set; }

        public PhoneDialerCommand PhoneDialerCommand { get; set; }

        public GoToUrlCommand GoToUrlCommand { get; set; }

        public ICommand GoToContactCommand { get; set; }

        public event EventHandler CanExecuteChanged;

        public async void ExecuteAsync(object parameter)
        {
            // Pushes a ContactPage only if no page of exactly that type is already on the stack,
            // so repeated taps don't stack duplicates.
            if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(ContactPage)))
            {
                await App.Navigation.PushAsync(new ContactPage());
            }
        }
    }
}
