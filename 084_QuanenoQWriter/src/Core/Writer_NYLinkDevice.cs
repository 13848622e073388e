/*
 * A QLink-based writer device that reports NYLinkOCDDevice's current firmware version.
 */
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Core;

internal class Writer_NYLinkDevice : Writer_QLinkDeviceBase
{
	public override int CurrentFirmwareVersion { get; } = NYLinkOCDDevice.CURRENT_FIRMWARE;

	internal Writer_NYLinkDevice(IDevice device)
		: base(device)
	{
	}
}
