// Interface: schedules the background cart sync job (DependencyService).
namespace App2_2019.ViewModels.Interfaces
{
    public interface IJobSchedulerHelper
    {
        void ScheduleShoppingCartJob();
    }
}
