/*
 * Runs one command-line download. The constructor sets the message culture and wires
 * BinFileService events to console output. Execute then loads and checks the bin file, looks up
 * the target device by its description text, and picks an FDB or OTP download console from the
 * device's EV and OTP support flags. Some chip families and the ChipType option narrow that
 * choice. The chosen console runs with the same language.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Util;
using Quaneno.Web.Plugin;

namespace Quaneno.QWriter.Core;

public class CommandLineService
{
	/// <summary>
	/// Keys are the description strings of DeviceType values, so ArgumentInfo.TargetDevice must
	/// match one of those descriptions exactly. Each device object is built once for each
	/// CommandLineService instance.
	/// </summary>
	private Dictionary<string, IDevice> DeviceCollection { get; } = new Dictionary<string, IDevice>
	{
		{
			EnumEx.GetDescription(DeviceType.FdbData_Writer),
			new FDBWriter()
		},
		{
			EnumEx.GetDescription(DeviceType.QFDB_Writer),
			new QFDBWriter()
		},
		{
			EnumEx.GetDescription(DeviceType.Smart_WriterVerB),
			new NY8OTPWriterB(new WritingTimeAction())
		},
		{
			EnumEx.GetDescription(DeviceType.Smart_WriterVerC),
			new SmartWriterA(new WritingTimeAction())
		},
		{
			EnumEx.GetDescription(DeviceType.MCU_Writer),
			new MCUWriter(new WritingTimeAction())
		},
		{
			EnumEx.GetDescription(DeviceType.Programmer),
			new NxProgrammer(new WritingTimeAction())
		},
		{
			EnumEx.GetDescription(DeviceType.OCD_DeviceVerB),
			new QLinkOCDDevice_VerB(new WritingTimeAction())
		},
		{
			EnumEx.GetDescription(DeviceType.NY_LinkOCD_Device),
			new NYLinkOCDDevice(new WritingTimeAction())
		}
	};

	private readonly ArgumentInfo _argumentInfo;

	private BinFileService _binFileService;

	/// <summary>
	/// Set only by ChangeBinFileEvent during OpenBinFile, so it reflects the most recent load.
	/// </summary>
	private bool _readBinFileOk;

	public CommandLineService(ArgumentInfo argumentInfo)
	{
		_argumentInfo = argumentInfo;
		LanguageMessage.ChangeCulture(argumentInfo.Language);
		_binFileService = new BinFileService();
		_binFileService.ShowMessage += delegate(string message)
		{
			ConsoleReturn.Message(message);
		};
		_binFileService.ShowErrorMessage += delegate(string errorMessage)
		{
			ConsoleReturn.ErrorMessage(errorMessage);
		};
		_binFileService.ChangeBinFileEvent += delegate(bool result)
		{
			_readBinFileOk = result;
		};
	}

	public void Execute()
	{
		_binFileService.OpenBinFile(_argumentInfo.BinFilePath);
		// CheckBinValid returning false ends the run with no output from this method.
		if (!_binFileService.CheckBinValid())
		{
			return;
		}
		if (!_readBinFileOk)
		{
			// Prefers the service's own error text, and falls back to the error code's description
			// when that text is null or empty.
			ConsoleReturn.ErrorMessage(string.IsNullOrEmpty(_binFileService.ErrorMessage) ? _binFileService.BinFileErrorCode.GetDescription() : _binFileService.ErrorMessage);
		}
		absBinFile binFile = _binFileService.BinFile;
		WriterConfigData config = _binFileService.Config;
		if (!DeviceCollection.ContainsKey(_argumentInfo.TargetDevice))
		{
			ConsoleReturn.ErrorMessage(MessageTable.DEVICE_NOT_CONNECT);
			return;
		}
		// An unknown device name and an absent device both print DEVICE_NOT_CONNECT.
		IWriter_Device device = Factory.DeviceFactory.GetDevice(DeviceCollection[_argumentInfo.TargetDevice]);
		if (!device.Device.DeviceExist)
		{
			ConsoleReturn.ErrorMessage(MessageTable.DEVICE_NOT_CONNECT);
			return;
		}
		bool supportEvWriter = device.SupportEvWriter;
		bool supportOtpWriter = device.SupportOtpWriter;
		AbsDeviceDownloadConsole absDeviceDownloadConsole = null;
		// The numeric family values only matter when the device supports both paths. For example,
		// family 161 always takes the EV path. Family 160 takes the EV path when ChipType is "fdb"
		// and the OTP path when it is "otp". With any other ChipType, both flags stay true.
		if (supportEvWriter && supportOtpWriter)
		{
			if ((int)binFile.Chip.ChipFamily == 161)
			{
				supportEvWriter = true;
				supportOtpWriter = false;
			}
			if ((int)binFile.Chip.ChipFamily == 160)
			{
				if (_argumentInfo.ChipType == "fdb")
				{
					supportEvWriter = true;
					supportOtpWriter = false;
				}
				if (_argumentInfo.ChipType == "otp")
				{
					supportEvWriter = false;
					supportOtpWriter = true;
				}
			}
		}
		if (supportEvWriter)
		{
			absDeviceDownloadConsole = new FdbDownloadConsole(device, binFile, config);
		}
		// This runs after the EV branch, so when both flags are still true the OTP console
		// replaces the FDB one.
		if (supportOtpWriter)
		{
			Otp body = OtpManager.GetBody(_argumentInfo.TargetChip);
			// OtpManager marks an unrecognised TargetChip name with the MAX_ENUM id.
			if (body.Id == OtpId.MAX_ENUM)
			{
				ConsoleReturn.ErrorMessage("Target IC is Unknown.");
				return;
			}
			absDeviceDownloadConsole = new OtpDownloadConsole(device, binFile, config, body);
		}
		if (absDeviceDownloadConsole == null)
		{
			ConsoleReturn.ErrorMessage(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
			return;
		}
		absDeviceDownloadConsole.Language = _argumentInfo.Language;
		absDeviceDownloadConsole.Execute();
	}
}
