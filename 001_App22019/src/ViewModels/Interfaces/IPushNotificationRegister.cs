// Interface: ties this device's push registration to the signed-in user (DependencyService).
using System.Threading.Tasks;

namespace App2_2019.ViewModels.Interfaces
{
    public interface IPushNotificationRegister
    {
        Task UpdateRegister(string userId);
        Task UnRegisterUser();
    }
}
