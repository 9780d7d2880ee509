/*
 * A single navbar entry with text, an icon, a command and a cart badge; only CanShowBadge and
 * CartCount raise change events when set.
 */
using System.Windows.Input;

namespace App2_2019.ViewModels.Components
{
    public class NavbarOption : NotifyPropertyChanged
    {
        string text;
        public bool HasText { get; set; }
        public string Text
        {
            get => text;
            set
            {
                text = value;
                // Whitespace-only text counts as no text; neither this setter nor the Icon setter
                // calls OnPropertyChanged.
                HasText = !string.IsNullOrWhiteSpace(value);
            }
        }

        string icon;
        public bool HasOptionIcon { get; set; }
        public string Icon
        {
            get => icon;
            set
            {
                icon = value;
                // Any non-null value, even an empty string, counts as an icon, unlike the
                // whitespace check used for HasText.
                HasOptionIcon = value == null ? false : true;
            }
        }

        public ICommand OptionCommand { get; set; }

        public bool IsCartIcon { get; set; }

        bool canShowBadge;
        public bool CanShowBadge
        {
            get => canShowBadge; set
            {
                canShowBadge = value;
                OnPropertyChanged(nameof(CanShowBadge));
            }
        }

        int cartCount;
        public int CartCount
        {
            get => cartCount; set
            {
                cartCount = value;
                OnPropertyChanged(nameof(CartCount));
            }
        }
    }
}
