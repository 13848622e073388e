/*
 * Download configuration that carries the serial port settings used for the IAP connection.
 */
using Quaneno.Bin.UpdateableResource.Download.Data;

namespace Quaneno.Bin.UpdateableResource.Download.Config
{
    public class IAPSerialPortConfig : IDownloadConfig
    {
        public SerialPortSetting SerialPortSetting { get; set; }
    }
}
