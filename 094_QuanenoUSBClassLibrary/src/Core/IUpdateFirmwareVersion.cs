/*
 * Firmware contract: a bool check for a pending update, and an update action.
 */
using Quaneno.Bin.Core;

namespace Quaneno.USBClassLibrary.Core
{
    public interface IUpdateFirmwareVersion
    {
        void UpdateFirmwareVersion();

        bool CheckFirmwareUpdate();
    }
}
