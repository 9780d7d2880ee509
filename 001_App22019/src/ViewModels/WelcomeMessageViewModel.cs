/*
 * Holds an HTML web view source for binding, with a change notice raised when it is replaced, and
 * a command that closes the modal.
 */
using App2_2019.ViewModels.Components.Commands;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class WelcomeMessageViewModel : BaseViewModel
    {
        HtmlWebViewSource source;
        public HtmlWebViewSource Source { get => source; set { source = value; OnPropertyChanged(nameof(Source)); } }

        public CloseModalCommand CloseCommand { get; set; }

        public WelcomeMessageViewModel()
        {
            CloseCommand = new CloseModalCommand();
        }
    }
}
