/*
 * Featured collection list component whose ComponentType is set once by the constructor, with
 * order and name settable by whoever builds the page.
 */
using App2_2019.ViewModels.Interfaces;

namespace App2_2019.ViewModels.Components
{
    public class FeaturedCollectionListComponent : IPageComponent
    {
        public int OrderNumber { get; set; }

        public string Name { get; set; }

        public ComponentType ComponentType { get; }

        public FeaturedCollectionListComponent()
        {
            ComponentType = ComponentType.FeaturedCollectionList;
        }
    }
}
