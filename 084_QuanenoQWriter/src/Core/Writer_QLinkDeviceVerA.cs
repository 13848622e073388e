/*
 * A QLink-based writer device that reports QLinkOCDDevice_Old's current firmware version.
 */
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Core;

internal class Writer_QLinkDeviceVerA : Writer_QLinkDeviceBase
{
	public override int CurrentFirmwareVersion { get; } = QLinkOCDDevice_Old.CURRENT_FIRMWARE;

	internal Writer_QLinkDeviceVerA(IDevice device)
		: base(device)
	{
	}
}
