/*
 * Takes dbg and bin strings, either with an owner object or an optional CancellationToken.
 */
using Quaneno.Bin.Core;
using System.Threading;

namespace Quaneno.USBClassLibrary
{
    public interface IDownloadabledDebugDevice
    {
        IDeviceResult Download(string dbg, string bin, object owner);

        IDeviceResult Download(string dbg, string bin, CancellationToken cancellationToken = default);
    }
}
