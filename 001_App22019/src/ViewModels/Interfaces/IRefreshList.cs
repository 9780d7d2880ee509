// Interface: marks a view model of a list page that reloads its list.
namespace App2_2019.ViewModels.Interfaces
{
    public interface IRefreshList
    {
    }
}
