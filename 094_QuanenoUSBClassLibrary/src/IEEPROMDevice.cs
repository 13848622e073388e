/*
 * Runs an EEPROM action from a byte array with device action, OtpId, ActionType and source bin, or
 * dumps EEPROM data.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;

namespace Quaneno.USBClassLibrary
{
    public interface IEEPROMDevice
    {
        IDeviceResult ExecuteEEPROMAction(byte[] eepromData, DeviceAction deviceAction, OtpId otpId, ActionType action, IBinFile sourceBinFile);

        IDeviceResult ReadEEPROMData(out byte[] dumpEepromData);
    }
}
