// Interface: a form that opens the neighborhoods lookup for its chosen state and city.
using App2_2019.ViewModels.Components.Commands;

namespace App2_2019.ViewModels.Interfaces
{
    public interface INeighborhoodsLookupCaller
    {
        NeighborhoodsLookupCommand NeighborhoodsLookupCommand { get; }
        string StateId { get; }
        string MunicipalityId { get; }
    }
}
