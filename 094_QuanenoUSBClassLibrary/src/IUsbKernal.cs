using Quaneno.Tools;

namespace Quaneno.USBClassLibrary
{
    public interface IUsbKernal
    {
        USBDeviceInfo Info { get; set; }

        /// <summary>
        /// The write timeout is 5000 by default; the read timeout is -1 by default.
        /// </summary>
        bool DeviceWrite_BULK(byte[] buffer, int Timeout = 5000);

        /// <summary>
        /// checkLength is on by default; extraInfo is optional.
        /// </summary>
        bool DeviceRead_BULK(uint readCount, out byte[] data, int timeout = -1, bool checkLength = true, byte[] extraInfo = null);

        /// <summary>
        /// for UI，并无视device status
        /// </summary>
        bool DeviceRead_BULK_Ex(uint readCount, out byte[] data, int timeout = -1, bool checkLength = true, byte[] extraInfo = null);

        /// <summary>
        /// for UI and Setup range
        /// </summary>
        bool Setup_Download_Flag();

        /// <summary>
        /// for UI and Setup range
        /// </summary>
        bool Cancel_Download_Flag();
        
        int GetFirmwareVersion();
    }
}
