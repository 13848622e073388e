/*
 * Runs an OTP download from the console. Execute is a chain of checks, and each check prints an
 * error and stops. The checks cover device capability, bin file content (OTP support,
 * writing-times server link, free sample, writing-times limit), rolling code, chip family,
 * external memory type and target-chip support. It then builds the OTP buffer for the target chip,
 * may switch firmware, hooks progress output, and runs the device action. The final line printed
 * is either the device's error message or "success".
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Util;
using BinFileUtility = Quaneno.Bin.Utils.BinFileUtility;
using Quaneno.Web.Plugin;

namespace Quaneno.QWriter.Core;

internal class OtpDownloadConsole : AbsDeviceDownloadConsole
{
	private readonly Otp _targetChip;

	public OtpDownloadConsole(IWriter_Device device, absBinFile binFile, WriterConfigData configData, Otp targetChip)
		: base(device, binFile, configData)
	{
		_targetChip = targetChip;
	}

	public override void Execute()
	{
		// The pattern match binds otpDevice for later use, and the run continues only when the
		// device also reports OTP writer support.
		if (!(CurrentDevice.Device is IOTPDevice otpDevice) || !CurrentDevice.SupportOtpWriter)
		{
			ConsoleReturn.ErrorMessage(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
			return;
		}
		if (!CurrentBinFile.IsSupportOtp)
		{
			ConsoleReturn.ErrorMessage(MessageTable.BIN_FILE_WITHOUT_OTP);
		}
		else
		{
			if (BinFileUtility.WritingTimeServerLink(CurrentBinFile))
			{
				ConsoleReturn.ErrorMessage(MessageTable.NOT_SUPPORT_WRITING_TIMES);
				return;
			}
			if (BinFileUtility.IsFreeSample(CurrentBinFile))
			{
				ConsoleReturn.ErrorMessage(MessageTable.NotSupportFreeSample);
				return;
			}
			if (ConfigData.RollingCode.Enable)
			{
				ConsoleReturn.ErrorMessage(MessageTable.NOT_SUPPORT_ROLLING_CODE);
				return;
			}
			// DeviceHelp decides whether this device supports the bin file's chip family.
			if (CurrentBinFile != null && !DeviceHelp.IsDeviceEnumSupports(CurrentDevice.Device, CurrentBinFile.Chip.ChipFamily))
			{
				ConsoleReturn.ErrorMessage(MessageTable.DeviceNotSupportIC);
				return;
			}
			if (CurrentBinFile.DownloadWritingTimesLimit)
			{
				ConsoleReturn.ErrorMessage(MessageTable.NeedWritingTimes);
				return;
			}
			// The SPI flash and EEPROM checks apply only when the config enables external memory.
			if (ConfigData.DeviceAction.ExternalMemoryAction.Enable)
			{
				if (CurrentBinFile.IsSpiFlashPackFile && !CurrentDevice.SupportSpiFlash)
				{
					ConsoleReturn.ErrorMessage(MessageTable.NotSupportSPIFlash);
					return;
				}
				if (CurrentBinFile.IsEepromPackFile && !CurrentDevice.SupportEeprom)
				{
					ConsoleReturn.ErrorMessage(MessageTable.NotSupportEeprom);
					return;
				}
			}
			SupportDeviceResult supportDeviceResult = CurrentDevice.SupportOtpBody(_targetChip);
			// A null result is treated as supported. Only an explicit Support of false stops the
			// run.
			if (supportDeviceResult != null && !supportDeviceResult.Support)
			{
				ConsoleReturn.ErrorMessage(supportDeviceResult.NotSupportErrorMsg(_targetChip.Id).Messages);
				return;
			}
			// A buffer that cannot be built for the target chip's id and revision ends the run.
			// BufferErrorMessage turns the failed result into text.
			BinBufferResult otpBuffer = CurrentBinFile.GetOtpBuffer(_targetChip.Id, _targetChip.Revision, ConfigData);
			if (!otpBuffer.Ok)
			{
				ConsoleReturn.ErrorMessage(CurrentBinFile.BufferErrorMessage(otpBuffer, _targetChip));
				return;
			}
			if (CurrentBinFile.SupportIrSelectedCode)
			{
				ConsoleReturn.ErrorMessage("IR Select Code.");
				return;
			}
			// When the firmware change reports true in Item2, a new NY8OTPWriterB object replaces
			// otpDevice for the rest of the run.
			if (CurrentDevice.ChangeFirmware(CurrentBinFile, enforce: true).Item2)
			{
				otpDevice = new NY8OTPWriterB(new WritingTimeAction());
			}
			// Subscribing before Execute lets progress lines print while the device runs.
			otpDevice.ProgressValueChanged += OtpDevice_ProgressValueChanged;
			ActionType actionType = OtpUtils.GetActionType(ConfigData.DeviceAction);
			// The Execuate flag is OR-ed with the action flags taken from the config, and MAX_ENUM
			// is passed as the chip id.
			IDeviceResult deviceResult = otpDevice.Execute(ActionType.Execuate | actionType, OtpId.MAX_ENUM, CurrentBinFile, ConfigData);
			if (!deviceResult.Success)
			{
				ConsoleReturn.ErrorMessage(deviceResult.Messages);
			}
			else
			{
				ConsoleReturn.Message("success");
			}
		}
	}

	/// <summary>
	/// Prints the event's TotalValue as a percentage line.
	/// </summary>
	private void OtpDevice_ProgressValueChanged(ProgressEventArgs e)
	{
		ConsoleReturn.Progress(e.TotalValue);
	}
}
