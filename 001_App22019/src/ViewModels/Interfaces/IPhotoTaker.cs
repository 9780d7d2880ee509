// Interface: marks a view model that takes a photo from the camera.
namespace App2_2019.ViewModels.Interfaces
{
    public interface IPhotoTaker
    {
    }
}
