// Enum: the kind of a home page component.
namespace App2_2019
{
    public enum ComponentType
    {
        Banner,
        Carousel,
        FeaturedCollectionList,
        FeaturedCollectionGrid,
        HorizontalItemIcons,
        HorizontalCollectionIcons,
        FeaturedItemList,
        TelbelorMenu,
        FeaturedItemGrid
    }
}
