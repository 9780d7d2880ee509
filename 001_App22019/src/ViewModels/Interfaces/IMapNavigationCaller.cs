// Interface: a place that the maps app can navigate to.
namespace App2_2019.ViewModels.Interfaces
{
    public interface IMapNavigationCaller
    {
        string DisplayName { get; }
        decimal Latitude { get; }
        decimal Longitude { get; }
    }
}
