/*
 * Base for navigation bars. It holds the title, an optional title icon and a list of NavbarOption
 * items, and derives the option count and OptionsSize from that list. Replacing NavbarOptions
 * raises change events for the count and the size as well. GetCartCount copies the cart item count
 * onto the options.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components
{
    public abstract class NavbarComponent : NotifyPropertyChanged
    {
        public bool HasTitle { get; set; }
        public string Title { get; set; }
        public bool HasTitleIcon { get; set; }

        /// <summary>
        /// 48 per option, e.g. 3 options give 144; a null list gives 0.
        /// </summary>
        public int OptionsSize => NavbarOptionsCount * 48;

        public ImageSource TitleIcon { get; set; }

        ObservableCollection<NavbarOption> navbarOptions;
        public ObservableCollection<NavbarOption> NavbarOptions
        {
            get => navbarOptions;
            set
            {
                navbarOptions = value;
                OnPropertyChanged(nameof(NavbarOptions));
                OnPropertyChanged(nameof(NavbarOptionsCount));
                OnPropertyChanged(nameof(OptionsSize));
            }
        }
        public int NavbarOptionsCount => NavbarOptions == null ? 0 : NavbarOptions.Count;

        public ImageSource GetImageSource(string logoRoute)
        {
            // Resolves an embedded resource in the assembly of HomeNavbarComponent, e.g.
            // "logo.png" becomes "App2_2019.Resources.Drawable.logo.png".
            return ImageSource.FromResource($"App2_2019.Resources.Drawable.{logoRoute}", typeof(HomeNavbarComponent).GetTypeInfo().Assembly);
        }

        public virtual void GetCartCount()
        {
            // Runs only when some option is a cart icon, but then sets the badge values on every
            // option in the list.
            if (NavbarOptions != null && NavbarOptions.Any(x => x.IsCartIcon))
            {
                foreach (var item in NavbarOptions)
                {
                    item.CanShowBadge = AppCart.CartItems.Count > 0;
                    item.CartCount = AppCart.CartItems.Count;
                }
            }
        }
    }
}
