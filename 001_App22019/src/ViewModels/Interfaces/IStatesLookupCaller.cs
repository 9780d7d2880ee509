// Interface: a form that opens the states lookup.
using App2_2019.ViewModels.Components.Commands;

namespace App2_2019.ViewModels.Interfaces
{
    public interface IStatesLookupCaller
    {
        StatesLookupCommand StatesLookupCommand { get; }
    }
}
