/*
 * Internal SPI flash download contract. Download takes the chip family, buffer, Ev, bin file,
 * action, command id, voltage and one ISPIFlash, hands another ISPIFlash out through
 * uploadSpiFlash, reports progress to a handler and receives a CancellationToken; BinCompare
 * returns a bare MessageCode.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Threading;

namespace Quaneno.USBClassLibrary
{
    internal interface IDownload_SPIFlash
    {
        IDeviceResult Download(
            ChipFamily chipFamily,
            IBuffer buffer,
            Ev ev,
            IBinFile bin,
            SPIFlashActionType action,
            int commandId,
            ISPIFlash downloadSpiFlash,
            VoltageType voltageType,
            out ISPIFlash uploadSpiFlash,
            IProgressHandler handle,
            CancellationToken cancellationToken);

        MessageCode BinCompare(ChipFamily chipFamily, IBuffer buffer, Ev ev, IBinFile bin, int commandId);
    }
}
