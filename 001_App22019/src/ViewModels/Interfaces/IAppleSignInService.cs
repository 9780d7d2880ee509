// Interface: the device's Apple sign-in; null when the user cancels (DependencyService).
using System.Threading.Tasks;
using App2_2019.Models;

namespace App2_2019.ViewModels.Interfaces
{
    public interface IAppleSignInService
    {
        Task<AppleAccount> SignInAsync();
    }
}
