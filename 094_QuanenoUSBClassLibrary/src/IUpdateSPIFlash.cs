/*
 * Internal contract for SPI flash updates: a download command, device name, progress handle,
 * reset, SPI id bytes, and GetSPIFlash handing one ISPIFlash out for another.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.USBClassLibrary.NYDevices.FDB.Command;

namespace Quaneno.USBClassLibrary
{
    internal interface IUpdateSPIFlash
    {
        IDownloadCommand Command { get; }

        string DeviceName { get; }

        IProgressHandler Handle { get; }

        bool Reset();

        bool GetSPIID(out byte[] buf);

        IDeviceResult GetSPIFlash(ChipFamily chipFamily, IBuffer buffer, IBinFile bin, ISPIFlash downloadSpiFlash, out ISPIFlash uploadSpiFlash);
    }
}
