/*
 * Holds one menu entry's label, text color, icon URL and command. The setters are internal, so
 * only code in this assembly fills them.
 */
using System.Windows.Input;

namespace App2_2019.ViewModels.Components
{
    public class TelbelorMenuOptionComponent
    {
        public string Display { get; internal set; }
        public string TextColor { get; internal set; }
        public string IconUrl { get; internal set; }
        public ICommand Command { get; internal set; }
    }
}
