/*
 * Builds a navbar with a title and one action option. When that option is marked as a cart icon,
 * it also shows the shared cart's item count as a badge on it.
 */
using Plugin.Permissions.Abstractions;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components
{
    public class ActionNavbarComponent : NavbarComponent
    {
        public ActionNavbarComponent(string title, ICommand command, string commandIcon = "Logo-Carolx64.png", bool isCartIcon = false)
        {
            HasTitle = true;
            Title = title;
            NavbarOptions = new ObservableCollection<NavbarOption>()
            {
                new NavbarOption{Icon = commandIcon,  OptionCommand = command, IsCartIcon = isCartIcon}
            };
            // GetCartCount reads NavbarOptions[0], so the single option must be created before
            // this call.
            GetCartCount();
        }

        public override void GetCartCount()
        {
            // Only option zero is checked. When isCartIcon is false, its badge and count are not
            // set here.
            if (NavbarOptions[0].IsCartIcon)
            {
                NavbarOptions[0].CanShowBadge = AppCart.CartItems.Count > 0;
                NavbarOptions[0].CartCount = AppCart.CartItems.Count;
            }
        }
    }
}
