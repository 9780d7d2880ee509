/*
 * Page component that the constructor marks as HorizontalItemIcons; only OrderNumber and Name can
 * change after creation.
 */
using App2_2019.ViewModels.Interfaces;

namespace App2_2019.ViewModels.Components
{
    public class HorizontalItemIconsComponent : IPageComponent
    {
        public int OrderNumber { get; set; }

        public string Name { get; set; }

        public ComponentType ComponentType { get; }

        public HorizontalItemIconsComponent()
        {
            ComponentType = ComponentType.HorizontalItemIcons;
        }
    }
}
