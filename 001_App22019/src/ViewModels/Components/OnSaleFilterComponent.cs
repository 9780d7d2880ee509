/*
 * An on/off filter that takes its Title from StartupResources.OnSaleTitle; IsChecked raises its
 * change event on every set, even when the value is unchanged.
 */
using App2_2019.Resources;

namespace App2_2019.ViewModels.Components
{
    public class OnSaleFilterComponent : PagePropertyBaseComponent
    {
        public OnSaleFilterComponent()
        {
            Title = StartupResources.OnSaleTitle;
        }

        bool isChecked;
        public bool IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }
    }
}
