/*
 * Holds one page banner's image URL and link URL, with its order and name. Its component type is
 * set to Banner in the constructor and has no setter.
 */
using Xamarin.Forms;
using App2_2019;

namespace App2_2019.ViewModels.Components
{
    public class BannerComponent : Interfaces.IPageComponent
    {
        public BannerComponent()
        {
            ComponentType = App2_2019.ComponentType.Banner;
        }

        public int OrderNumber { get; set; }
        public string Name { get; set; }
        public ComponentType ComponentType { get; }
        public string ImageUrl { get; set; }
        public string LinkUrl { get; set; }
    }
}
