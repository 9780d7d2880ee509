// Interface: a page or view model that hands out the token cancelling its pending loads.
using System.Threading;

namespace App2_2019.ViewModels.Interfaces
{
    public interface ICancellationTokenSource
    {
        CancellationToken GetCancellationToken();
    }
}
