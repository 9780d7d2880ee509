/*
 * Deals filter component that takes its title from the startup resources and keeps a checked state
 * that bindings can observe.
 */
using App2_2019.Resources;
using App2_2019.ViewModels.Interfaces;
using App2_2019.Views;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components
{
    public class DealsFilterComponent : PagePropertyBaseComponent
    {
        private bool isChecked;

        public DealsFilterComponent() {
            Title = StartupResources.DealsTitle;
        }

        public bool IsChecked {
            get { return isChecked; }
            set {
                // Notifies on every set, even when the value is unchanged.
                isChecked = value;

                OnPropertyChanged(nameof(IsChecked));
            }
        }
    }
}
