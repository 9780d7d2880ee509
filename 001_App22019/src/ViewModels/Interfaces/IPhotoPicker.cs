// Interface: marks a view model that takes a photo picked from the gallery.
namespace App2_2019.ViewModels.Interfaces
{
    public interface IPhotoPicker
    {
    }
}
