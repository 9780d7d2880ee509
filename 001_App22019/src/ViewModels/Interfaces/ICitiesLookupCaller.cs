// Interface: a form that opens the cities lookup for its chosen state.
using App2_2019.ViewModels.Components.Commands;

namespace App2_2019.ViewModels.Interfaces
{
    public interface ICitiesLookupCaller
    {
        CitiesLookupCommand CitiesLookupCommand { get; }
        string StateId { get; }
    }
}
