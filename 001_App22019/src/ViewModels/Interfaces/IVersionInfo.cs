// Interface: the installed app version (DependencyService).
namespace App2_2019.ViewModels.Interfaces
{
    public interface IVersionInfo
    {
        string GetVersionNumber();
    }
}
