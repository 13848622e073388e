/*
 * Exposes a CancellationToken for callers to observe, alongside a Cancel method.
 */
using System.Threading;

namespace Quaneno.USBClassLibrary
{
    public interface ICancelConfigData
    {
        CancellationToken Token { get; }

        void Cancel();
    }
}
