// Interface: marks a view model that is a home page component.
namespace App2_2019.ViewModels.Interfaces
{
    public interface IPageComponent
    {
    }
}
