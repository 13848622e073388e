/*
 * QLink OCD writer for hardware version B, adding only the firmware version it expects.
 */
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Core;

internal class Writer_QLinkDeviceVerB : Writer_QLinkDeviceBase
{
    public override int CurrentFirmwareVersion { get; } = QLinkOCDDevice_VerB.CURRENT_FIRMWARE;

    internal Writer_QLinkDeviceVerB ( IDevice device ) : base ( device )
    {
    }
}
