/*
 * Carries the title and message of a notification to NotificationReceived subscribers.
 */
namespace App2_2019.ViewModels.Interfaces
{
    public class NotificationEventArgs : System.EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
