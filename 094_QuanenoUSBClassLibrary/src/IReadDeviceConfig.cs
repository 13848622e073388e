/*
 * Reads a device's configuration out as IDeviceConfigData.
 */
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
    public interface IReadDeviceConfig
    {
        IDeviceResult ReadDeviceConfig(out IDeviceConfigData deviceConfigData);
    }
}
