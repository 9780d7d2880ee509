/*
 * Component tagged FeaturedItemGrid at construction; its ComponentType is read-only, while
 * OrderNumber and Name stay freely settable.
 */
using App2_2019.ViewModels.Interfaces;

namespace App2_2019.ViewModels.Components {
    public class FeaturedItemGridComponent : IPageComponent {
        public int OrderNumber { get; set; }

        public string Name { get; set; }

        public ComponentType ComponentType { get; }

        public FeaturedItemGridComponent() {
            ComponentType = ComponentType.FeaturedItemGrid;
        }
    }
}
