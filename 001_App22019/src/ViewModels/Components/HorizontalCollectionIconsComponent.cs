/*
 * Horizontal collection icons component whose type is fixed by the constructor, leaving
 * OrderNumber and Name for the page builder to assign.
 */
using App2_2019.ViewModels.Interfaces;

namespace App2_2019.ViewModels.Components
{
    public class HorizontalCollectionIconsComponent : IPageComponent
    {
        public int OrderNumber { get; set; }

        public string Name { get; set; }

        public ComponentType ComponentType { get; }

        public HorizontalCollectionIconsComponent()
        {
            ComponentType = ComponentType.HorizontalCollectionIcons;
        }
    }
}
