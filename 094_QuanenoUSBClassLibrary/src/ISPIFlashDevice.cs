/*
 * Runs an SPIFlashActionType on a file path, optionally with an owner or ConfigData, reports
 * whether a flash chip exists, and sets the BootMode.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;

namespace Quaneno.USBClassLibrary
{
    public interface ISPIFlashDevice
    {
        IDeviceResult Execute(SPIFlashActionType action, string path, object owner);

        IDeviceResult Execute(SPIFlashActionType action, string path);

        IDeviceResult Execute(SPIFlashActionType action, string path, ConfigData configData);

        bool HasSpiFlashChip { get; }

        IDeviceResult SetBootMode(BootMode mode);
    }
}
