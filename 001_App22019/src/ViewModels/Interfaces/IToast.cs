// Interface: shows a short message on the device (DependencyService).
namespace App2_2019.ViewModels.Interfaces
{
    public interface IToast
    {
        void Show(string message);
    }
}
