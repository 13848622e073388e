/*
 * Loads a selected bin file, checks it, and shares the result with the rest of the writer through
 * properties and events. The shared result covers the file, its writer configuration and an
 * optional sibling rolling-code file. OpenBinFile is the one entry that rebuilds all of this
 * state. It clears everything, reads and license-checks the file, builds a fresh Config, and then
 * raises ChangeBinFileEvent and ChangeWriterConfigEvent. CheckBinChange triggers reloads by
 * comparing the file's last write time with the ticks recorded at the last good load. Setters such
 * as SetDeviceAction write into the current Config, so they only last until the next load.
 */
using System;
using System.IO;
using System.Threading;

using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Bin;
using Quaneno.Bin.Utils;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QWriter.Core.Factory;
using Quaneno.Util;
using Quaneno.USBClassLibrary;
using System.Linq;

namespace Quaneno.QWriter.Core
{
	public class BinFileService
	{
		/// <summary>
		/// Last write time in ticks, recorded after a successful read. A value of 0 means none is
		/// recorded, and CheckBinChange then never reloads because of a timestamp change.
		/// </summary>
		private long _currentBinFileModifyTime;

		public absBinFile BinFile { get; private set; }

		public Quaneno.Configure.Core.OTPConifgFile OtpConifg { get; private set; }

		public WriterConfigData Config { get; private set; } = new WriterConfigData(new CancellationToken());

		public string ErrorMessage { get; private set; } = string.Empty;

		public BinFileErrorCode BinFileErrorCode { get; private set; }

		public bool Valid
		{
			get
			{
				if (BinFile != null)
				{
					// A chip family value of 255 counts as no usable file, even when a BinFile
					// object exists.
					return (int)BinFile.Chip.ChipFamily != 255;
				}
				return false;
			}
		}

		public bool SupportCustomRollingCode
		{
			get
			{
				if (Valid)
				{
					return BinFile.SupportCustomRollingCode;
				}
				return false;
			}
		}

		public bool? RcsFileOpened { get; private set; }

		public bool ShowRollingCodeSetting { get; private set; }

		public bool BinIsChecked { get; set; }

		public event System.Action<bool> ChangeBinFileEvent;

		public event System.Action<WriterConfigData, bool> ChangeWriterConfigEvent;

		public event System.Action FdbDeviceActionChangeEvent;

		public event System.Action<string> ShowMessage;

		public event System.Action<string> ShowErrorMessage;

		public bool CheckBinValid()
		{
			if (Valid)
			{
				return true;
			}
			// The event is invoked without a null check, so a handler must be attached before this
			// line can be reached with no valid file.
			ShowErrorMessage(MessageTable.NO_BIN_FILE);
			return false;
		}

		public void SetWriterConfig(bool isHex = true)
		{
			this.ChangeWriterConfigEvent?.Invoke(Config, isHex);
		}

		public void OpenBinFile(string binFilePath)
		{
			// Everything is reset before the try, so every failing path below leaves no stale
			// file, rolling-code state or message behind.
			BinFileErrorCode = BinFileErrorCode.Other;
			ErrorMessage = string.Empty;
			RcsFileOpened = default(bool?);
			ShowRollingCodeSetting = false;
			try
			{
				BinFile = null;
				// Config is replaced rather than edited, so values set earlier through
				// SetDeviceAction or SetFdbVoltageType are lost on every reload.
				Config = new WriterConfigData(new CancellationToken());
				if (!File.Exists(binFilePath))
				{
					ErrorMessage = MessageTable.BIN_FILE_NOT_FOUND;
					this.ChangeBinFileEvent?.Invoke(obj: false);
					// This early return skips SetWriterConfig, unlike a failed read further down.
					return;
				}
				BinFileResult binFileResult = BinFileManager.Read(binFilePath);
				if (binFileResult.IsReadOk)
				{
					BinFile = BinFileFactory.GetBinFile(binFileResult.BinFile, binFilePath);
					// An unrecognized format or a failed license check is treated as invalid even
					// though the read itself succeeded.
					if (BinFile is UnknownBinFile || !BinFileUtility.LicenseValidate(BinFileUtility.LicenseList(BinFile)))
					{
						BinFile = null;
						ErrorMessage = MessageTable.BIN_FILE_INVALIDE;
						this.ChangeBinFileEvent?.Invoke(obj: false);
						return;
					}
					Config = new WriterConfigData(binFileResult.BinFile, new CancellationToken());
					if (BinFile.SupportRcsFile)
					{
						// The rolling-code file is looked up next to the bin file under the same
						// name, e.g. fw/a.bin gives fw/a.rcs.
						string text = Path.ChangeExtension(BinFile.FilePath, ".rcs");
						if (File.Exists(text))
						{
							RcsFileInfo rcsFileInfo = RcsFileManager.Read(text);
							// A non-null but invalid result means the file's start and current
							// values differ; RcsFileOpened stays null and the rolling-code setting
							// is offered instead. A null result, from an unreadable file, falls
							// through to RcsFileValidate, which reports it and yields false.
							if (rcsFileInfo != null && !rcsFileInfo.Valid)
							{
								RcsFileOpened = default(bool?);
								ShowRollingCodeSetting = true;
							}
							else if (RcsFileFunction.RcsFileValidate(rcsFileInfo, BinFile))
							{
								// The copy fills Config.RollingCode in place and returns that same
								// object, so setting Enable here enables the writer's rolling
								// code. The config event is raised at once and again below.
								RcsFileFunction.RcsFileInfoToConfig(rcsFileInfo, Config.RollingCode).Enable = true;
								RcsFileOpened = true;
								SetWriterConfig();
							}
							else
							{
								RcsFileOpened = false;
							}
						}
					}
					// Ticks are stored only for a good read, so a later CheckBinChange compares
					// against this load.
					_currentBinFileModifyTime = new FileInfo(binFilePath).LastWriteTime.Ticks;
				}
				BinFileErrorCode = binFileResult.BinFileErrorCode;
				ErrorMessage = (binFileResult.IsReadOk ? string.Empty : binFileResult.Message);
				this.ChangeBinFileEvent?.Invoke(binFileResult.IsReadOk);
				// Also raised on a failed read, handing listeners the empty Config built above.
				SetWriterConfig();
			}
			catch
			{
				BinFileErrorCode = BinFileErrorCode.Other;
				// The message is the one BinFileManager produces for an empty stream, reused here
				// as a general read-failure text.
				ErrorMessage = BinFileManager.Read(new MemoryStream(new byte[0])).Message;
				this.ChangeBinFileEvent?.Invoke(obj: false);
			}
		}

		public void SetDeviceAction(DeviceAction deviceAction)
		{
			Config.DeviceAction = deviceAction;
		}

		public void ChangeFdbDeviceAction()
		{
			this.FdbDeviceActionChangeEvent?.Invoke();
		}

		public void SetFdbVoltageType(FdbVoltageEnum fdbVoltage)
		{
			if (Config != null)
			{
				switch (fdbVoltage)
				{
				case FdbVoltageEnum.V45:
					Config.NX_ProgrammerVoltage = VoltageType.V45;
					break;
				case FdbVoltageEnum.V30:
					Config.NX_ProgrammerVoltage = VoltageType.V30;
					break;
				case FdbVoltageEnum.V33:
					Config.NX_ProgrammerVoltage = VoltageType.V33;
					break;
				case FdbVoltageEnum.V50:
					Config.NX_ProgrammerVoltage = VoltageType.V50;
					break;
				default:
					// Any value outside the four known voltages throws.
					throw new ArgumentOutOfRangeException("fdbVoltage", fdbVoltage, null);
				}
			}
		}

		/// <summary>
		/// Finds the single OTP config file in the bin file's folder that was made for this bin
		/// file, or returns null.
		/// </summary>
		private static Quaneno.Configure.Core.OTPConifgFile GetOtpConfig(string binFilePath, absBinFile binFile)
		{
			string directoryName = Path.GetDirectoryName(binFilePath);
			if (directoryName == null)
			{
				return null;
			}
			// More than one OTP config file in the folder is treated as ambiguous and yields no
			// config.
			if (Helper.GetOtpConifgFiles(directoryName).Count > 1)
			{
				return null;
			}
			// Reads each matching file in turn and stops at the first whose code and file
			// checksums both equal the bin file's. Files that fail to read are skipped.
			return new DirectoryInfo(directoryName).GetFiles("*." + FileType.OtpConfig.GetFileTypeExtension(), SearchOption.TopDirectoryOnly)
				.Select(configFile => OTPConifgFileManager.Read(configFile.FullName))
				.Where(result => result.IsReadOk && binFile.Checksum == result.ConfigureFile.CodeChecksum && binFile.FileChecksum == result.ConfigureFile.FileChecksum)
				.Select(result => result.ConfigureFile)
				.FirstOrDefault();
		}

		public void CheckBinChange(bool showMessage)
		{
			// A file name supplied through the registry takes priority; if it names a missing
			// file, nothing else is checked.
			string newFileName = RegistryService.GetNewFileName();
			if (!string.IsNullOrEmpty(newFileName))
			{
				if (!File.Exists(newFileName))
				{
					return;
				}
				OpenBinFile(newFileName);
			}
			else if (Valid)
			{
				string filePath = BinFile.FilePath;
				if (!string.IsNullOrEmpty(filePath))
				{
					if (!File.Exists(filePath))
					{
						// Reopening a file that no longer exists clears BinFile and raises
						// ChangeBinFileEvent with false.
						OpenBinFile(filePath);
						return;
					}
					long ticks = new FileInfo(filePath).LastWriteTime.Ticks;
					// Only a strictly newer write time triggers a reload, e.g. with 100 stored, a
					// current 150 reloads and a current 100 does not.
					if (_currentBinFileModifyTime != 0L && ticks > _currentBinFileModifyTime)
					{
						if (showMessage)
						{
							// ShowMessage, like ShowErrorMessage, is invoked without a null check.
							BinIsChecked = true;
							ShowMessage(MessageTable.BIN_CHANGE);
						}
						OpenBinFile(filePath);
					}
				}
			}
		}
	}
}
