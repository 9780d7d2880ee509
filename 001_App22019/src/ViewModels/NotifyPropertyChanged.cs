// Base of every bindable view model and command: raises PropertyChanged for the binding engine.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace App2_2019.ViewModels
{
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
