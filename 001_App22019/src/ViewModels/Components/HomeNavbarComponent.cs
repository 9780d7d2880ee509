/*
 * Home page navbar with the logo as its title icon and three options: about, user menu and cart.
 * GetCartCount copies the cart's item count onto the cart option's badge. The about option pushes
 * an AboutUsPage only when no page of that type is already on the navigation stack.
 */
using App2_2019.Resources;
using App2_2019.ViewModels.Components.Commands;
using App2_2019.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components
{
    public class HomeNavbarComponent : NavbarComponent
    {
        public HomeNavbarComponent()
        {
            HasTitleIcon = true;
            TitleIcon = GetImageSource("LogoCarolx150.png");

            SetOptions();
        }

        public void SetOptions() {
            // Builds a new list, so the cart option starts again at a count of 0 until
            // GetCartCount runs.
            NavbarOptions = new ObservableCollection<NavbarOption>
            {
                new NavbarOption{Icon = "info_x64.png", OptionCommand =  new Command(GoToAboutPageAsync)},
                new NavbarOption{Icon = "user_x64.png", OptionCommand = new GoToUserMenuCommand()},
                new NavbarOption{Icon = "cart_x64.png", OptionCommand = new GoToCartCommand(), IsCartIcon = true, CartCount = 0}
            };
        }

        public override void GetCartCount()
        {
            try
            {
                // Index 2 is the cart option only because SetOptions adds it third, so reordering
                // that list breaks this. The badge shows only when the cart holds at least one
                // item.
                NavbarOptions[2].CanShowBadge = AppCart.CartItems.Count > 0;
                NavbarOptions[2].CartCount = AppCart.CartItems.Count;
            }
            catch (Exception ex)
            {
                App.Instance.HandleException(ex);
            }
        }

        public async void GoToAboutPageAsync()
        {
            //Check if an AboutUsPage was already pushed to the navigation stack
            var otherPageFound = App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(AboutUsPage));

            if (!otherPageFound)
            {
                await App.Navigation.PushAsync(new AboutUsPage());
            }
        }
    }
}
