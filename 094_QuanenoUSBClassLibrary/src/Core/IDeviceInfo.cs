/*
 * Device query contract that returns an integer device ID and a nullable CP mode, so callers must
 * handle a null result.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.USBClassLibrary.NYDevices.ICE.Command;

namespace Quaneno.USBClassLibrary.Core
{
    public interface IDeviceInfo
    {
        int GetDeviceID();

        bool? GetCPMode();
    }
}
