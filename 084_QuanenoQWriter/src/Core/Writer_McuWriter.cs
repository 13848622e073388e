/*
 * Adapts an MCUWriter device to the writer-device base. It mostly does this by returning fixed
 * true values for the features it supports. It also adds CP download mode switching and a
 * mixed-chip check that defers to ChipInformationService.
 */
using Quaneno.Bin.Core;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;

namespace Quaneno.QWriter.Core;

internal class Writer_McuWriter : AbstractWriter_Device
{
	/// <summary>
	/// Taken from MCUWriter's static value when the object is created.
	/// </summary>
	public override int CurrentFirmwareVersion { get; } = MCUWriter.CurrentFirmware;

	public override bool SupportManualUpdateFirmware { get; } = true;

	public override bool SupportMultiBinCompare { get; } = true;

	public override bool SupportCheckFirmwareVersion { get; } = true;

	public override bool SupportOtpWriter => true;

	public override bool SupportReadOtpInfo => true;

	public override bool SupportWritingTimes => true;

	public override bool SupportOtpActionCommand => true;

	public override bool SupportRepeatRollingCode => true;

	public override bool SupportMtpErase => true;

	public override bool SupportShowRollingCodebit => true;

	public override bool SupportEnforceProgramSetting => true;

	public override bool SupportConfigSetting => true;

	public override bool SupportExternalMemorySetting => true;

	public override bool SupportEeprom => true;

	public override bool SupportBuzzer => true;

	public override bool SupportWriterDisplaySetting => true;

	public override bool SupportMultiDownload => true;

	public override bool SupportFreeSample => true;

	/// <summary>
	/// This property has no setter or initializer, so it stays false.
	/// </summary>
	public override bool SupportCpVersion { get; }

	public override bool CheckDeviceLock => true;

	public override bool SupportVerifyOnlySetting => true;

	public Writer_McuWriter(IDevice device)
		: base(device)
	{
	}

	/// <summary>
	/// Rolling code is reported as supported whatever the bin file is.
	/// </summary>
	public override bool SupportRollingCode(IBinFile binFile)
	{
		return true;
	}

	/// <summary>
	/// Returning false means no device action is rejected.
	/// </summary>
	public override bool UnsupportedtDeviceAction(DeviceAction device)
	{
		return false;
	}

	/// <summary>
	/// If Device is not an MCUWriter, the cast yields null and both calls are skipped. The buzzer
	/// is switched on only when CP mode is being enabled.
	/// </summary>
	public override void CpDownloadMode(bool enable)
	{
		SmartWriterBase? mcuWriter = Device as MCUWriter;
		mcuWriter?.SetCpMode(enable);
		if (enable)
		{
			mcuWriter?.BuzzerSwitch(true);
		}
	}

	/// <summary>
	/// The answer depends only on the bin file, through ChipInformationService.
	/// </summary>
	public override bool SupportMixedChipDownload(absBinFile binFile)
	{
		return ChipInformationService.SupportMixedChipDownload(binFile);
	}
}
