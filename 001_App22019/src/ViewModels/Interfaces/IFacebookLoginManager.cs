// Interface: the device's Facebook sign-in (DependencyService).
using System;

namespace App2_2019.ViewModels.Interfaces
{
    public interface IFacebookLoginManager
    {
        void Login(Func<bool> onSuccess);
        void LogOut();
        string GetUserToken();
    }
}
