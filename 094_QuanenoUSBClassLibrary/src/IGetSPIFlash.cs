/*
 * Returns an SPI flash description paired with bytes as a Tuple, or the raw flash data alone.
 */
using System;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
    public interface IGetSPIFlash
    {
        IDeviceResult GetSPIFlash(out Tuple<ISPIFlash, byte[]> spiFlash);

        IDeviceResult UploadSpiFlashData(out byte[] spiFlashData);
    }
}
