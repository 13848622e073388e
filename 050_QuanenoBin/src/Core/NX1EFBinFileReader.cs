/*
 * Reads NX1EF bin files on top of the NX1 reader and supplies the view file, the NX1EF register
 * maps and a frequency chosen from CpuFsel. The config and NYASM hooks hand the info chunk to the
 * view file's Convert, and the speech hook does nothing. SpecialOptionSetting edits the shared
 * BaseViewBinFile option table in order. It adjusts used-ROM sizes for older tools and rejects an
 * old UVLogic file. It then derives pin IO modes and the chip-wide external reset, and finally
 * drops hardware options the mask ROM lacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Bin.Map;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
	internal class NX1EFBinFileReader : NX1BinFileReader
	{
		internal NX1EFBinFileReader(string fileName)
			: base(fileName)
		{
		}

		internal NX1EFBinFileReader(Stream stream, bool releaseStream)
			: base(stream, releaseStream)
		{
		}

		/// <summary>
		/// A missing CpuFsel falls back to 7812.5, the same value that M32 and any unlisted clock
		/// type give; M40 gives 9765.6 and M48 gives 11718.8.
		/// </summary>
		protected override double Frequency
		{
			get
			{
				if (!BaseViewBinFile.Option.ContainsKey(OptionItem.CpuFsel))
				{
					return 7812.5;
				}
				OscillatorClockType oscillatorClockType = OptionValue<OscillatorClockType>(OptionItem.CpuFsel);
				switch (oscillatorClockType)
				{
				case OscillatorClockType.M40:
					return 9765.6;
				case OscillatorClockType.M32:
					return 7812.5;
				default:
					if (oscillatorClockType == OscillatorClockType.M48)
					{
						return 11718.8;
					}
					return 7812.5;
				}
			}
		}

		protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
		{
			// The mask ROM id is looked up from the chip in BinFileInfo and passed with the chunk;
			// a null GetObject result skips the conversion.
			GetObject<NX1EFViewBinFile>((IBinFile)BinFile)?.Convert(new QuanenoRiffNX1FConfigBlockInfo(base.BinaryReader, infoChunk, MaskRomManager.GetBody(base.BinFileInfo.Chip).Id));
		}

		protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
		{
			((MicronsViewBinFile)GetObject<NX1EFViewBinFile>((IBinFile)BinFile))?.Convert(new QuanenoRiffNX1EFBinFileInfo(base.BinaryReader, infoChunk));
		}

		protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk)
		{
		}

		protected override IBinFile GetBinFile
		{
			get
			{
				return new NX1EFViewBinFile(this);
			}
		}

		protected override void SpecialOptionSetting()
		{
			NYASMOptionSetting();
			if (BinFile.TryGetOption<string>(OptionItem.ToolName, out Option<string> toolNameOption))
			{
				Otp body = OtpManager.GetBody(BinFile.Chip.ChipName);
				ProductVersion version = ParseFactory.ParseVersionString(toolNameOption.Value);
				ToolId toolId = ParseFactory.ParseToolNameToolId(toolNameOption.Value);
				GetObject<BaseViewBinFile>((IBinFile)BinFile);
				// Files made by UVLogic at or below 7.10, or by IOLogic at or below 4.61, get the
				// OTP NVR size removed from their used-ROM figures; other tools or newer versions
				// keep them.
				if (new Dictionary<ToolId, Quaneno.Core.Version>
				{
					{
						ToolId.UVLogic,
						new Quaneno.Core.Version(7, 10, 0, 0)
					},
					{
						ToolId.IOLogic,
						new Quaneno.Core.Version(4, 61, 0, 0)
					}
				}.Any((KeyValuePair<ToolId, Quaneno.Core.Version> tool) => toolId == tool.Key && version.CompareTo(tool.Value.Major, tool.Value.Minor) <= 0))
				{
					OptionItem[] usedRomItems = new OptionItem[2]
					{
						OptionItem.UsedRom,
						OptionItem.ExpandUsedRom
					};
					foreach (OptionItem optionItem in usedRomItems)
					{
						if (BinFile.TryGetOption<long>(optionItem, out Option<long> usedRomOption))
						{
							// For example, UsedRom 5000 with a 1024-byte NVR becomes 3976; a
							// negative difference leaves the option untouched.
							long usedRom = usedRomOption.Value - (long)body.NvrSizeInByte;
							if (usedRom >= 0)
							{
								// The option is replaced by a remove and then an add, so that its
								// value and its digital both carry the reduced size.
								BaseViewBinFile.Option.Remove(optionItem);
								BaseViewBinFile.Option.Add(optionItem, usedRom, usedRom, (string)null);
							}
						}
					}
				}
			}
			Option<string> checksumOption;
			// The check runs only when the tool name, voice recognition checksum and ISP reserved
			// length options are all present; a UVLogic version below 7.80 then fails with
			// BIN_FILE_OLD.
			if (BinFile.TryGetOption<string>(OptionItem.ToolName, out toolNameOption) && BinFile.TryGetOption<string>(OptionItem.CyberonVoiceRecognitionFileChecksum, out checksumOption) && base.BinFile.TryGetOption<int>(OptionItem.InSystemProgramingReservedLength, out Option<int> reservedLengthOption))
			{
				ProductVersion productVersion = ParseFactory.ParseVersionString(toolNameOption.Value);
				if (ParseFactory.ParseToolNameToolId(toolNameOption.Value) == ToolId.UVLogic && productVersion.CompareTo(7, 80) < 0)
				{
					throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
				}
			}
			foreach (MicronPin definitionPin in Pins)
			{
				// A view pin matches a definition pin when its PinType option text equals the
				// definition's Port followed by its Feet.
				foreach (KeyValuePair<PinType, IOption> item in from pin in BaseViewBinFile.Pins
					where pin.Value.GetOption<PinType>(OptionItem.PinType).Text == $"{definitionPin.Port}{definitionPin.Feet}"
					select pin)
				{
					if (!(item.Value is Pin viewPin))
					{
						continue;
					}
					// Reset is dropped from pins that the definition says cannot reset, so the
					// check below only sees reset on capable pins.
					if (!definitionPin.Supports(MicronPinFunction.Reset) && viewPin.Option.ContainsKey(OptionItem.Reset))
					{
						viewPin.Option.Remove(OptionItem.Reset);
					}
					// An enabled reset makes the pin a Reset-mode pin and turns ExternalReset on
					// for the whole chip; any other matched pin becomes InOut.
					if (viewPin.Option.ContainsKey(OptionItem.Reset) && viewPin.TryGetOption<SwitchType>(OptionItem.Reset, out Option<SwitchType> resetOption) && resetOption.Value == SwitchType.Enabled)
					{
						viewPin.Option.Add(OptionItem.PinIOMode, PinIoModeType.Reset, 0L, (string)null);
						BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Enabled, 1L, (string)null);
					}
					else
					{
						viewPin.Option.Add(OptionItem.PinIOMode, PinIoModeType.InOut, 0L, (string)null);
					}
				}
			}
			// This ensures ExternalReset is always present, set to disabled when no pin enabled
			// it.
			if (!BaseViewBinFile.Option.ContainsKey(OptionItem.ExternalReset))
			{
				BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Disabled, 0L, (string)null);
			}
			IMaskRom maskRom = MaskRomManager.GetBody(BinFile.Chip.ChipName);
			// For a mask ROM id other than -1, the IRAM option and both SPI1 options are removed
			// when the ROM does not support the matching hardware function.
			if (maskRom.Id != (MaskRomId)(-1))
			{
				List<Tuple<HardwareFunction, OptionItem>> hardwareOptions = new List<Tuple<HardwareFunction, OptionItem>>();
				hardwareOptions.Add(Tuple.Create(HardwareFunction.IRAM, OptionItem.IRAM));
				hardwareOptions.Add(Tuple.Create(HardwareFunction.SPI1, OptionItem.SPI1Function));
				hardwareOptions.Add(Tuple.Create(HardwareFunction.SPI1, OptionItem.SPI1IOMode));
				foreach (Tuple<HardwareFunction, OptionItem> unsupportedOption in hardwareOptions.Where((Tuple<HardwareFunction, OptionItem> item) => !maskRom.Supports(item.Item1) && BaseViewBinFile.Option.ContainsKey(item.Item2)))
				{
					BaseViewBinFile.Option.Remove(unsupportedOption.Item2);
				}
			}
		}

		protected override BaseOptionRegister OptionRegister
		{
			get
			{
				return new Map_NX1EF_OptionRegister();
			}
		}

		protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
		{
			get
			{
				return new Map_NX1EF_PinsOptionRegister();
			}
		}
	}
}
