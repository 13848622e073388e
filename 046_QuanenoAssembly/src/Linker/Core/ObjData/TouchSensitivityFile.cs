/*
 * Supplies touch configuration data read from a t9x file and patches settings from that file's GUI
 * info into a ROM image. The constructor reads both once and reports E13015 when a non-empty body
 * name in the file differs, ignoring case, from the chip being linked. Modify writes bit fields
 * through WordModeAccessor, which addresses the image in two-byte words.
 */
using System;
using Quaneno.Core;
using Quaneno.QFile;
using Quaneno.Util;

namespace Quaneno.Assembly.Linker.Core.ObjData
{
	internal class TouchSensitivityFile : AbstractConfigFile, IRomDataModifier
	{
		private readonly byte[] _data;
		private T9xGuiInfo _guiInfo;

		public TouchSensitivityFile(string path, MaskRomId icbody, ILinkerErrorCollect ec)
			: base(icbody)
		{
			using (T9xFileReader t9x = new T9xFileReader(path))
			{
				_data = t9x.Datas;
				_guiInfo = t9x.GuiInfo;
			}
			if (!string.IsNullOrEmpty(_guiInfo.BodyName) && !_guiInfo.BodyName.Equals(icbody.GetDescription(), StringComparison.OrdinalIgnoreCase))
			{
				ec.AddError(MessageCode.E13015, "t9x");
			}
		}

		public override string Name
		{
			get { return "t9x_file"; }
		}

		/// <summary>
		/// The array is changed in place, and each setting writes only its own bit fields.
		/// </summary>
		public void Modify(ref byte[] data)
		{
			WordModeAccessor rom = new WordModeAccessor(data);
			ModifyConfig_BigC(_guiInfo, rom);
			ModifyConfig_ScanMode(_guiInfo, rom);
			ModifyConfig_TpNoScan(_guiInfo, rom);
			ModifyConfig_PinEnlarge(_guiInfo, rom);
		}

		protected override byte[] GetConfigData()
		{
			return _data;
		}

		protected override string GetSectionName()
		{
			return AutoSectionName.TouchConfig.GetDescription();
		}

		private static void ModifyConfig_BigC(T9xGuiInfo info, WordModeAccessor rom)
		{
			// BigC
			if (info.IsBigCMode)
			{
				rom.Set(0x51, 2, 2, 0);
			}
			else if (info.IsGroupBigCMode)
			{
				rom.Set(0x51, 2, 2, 1);
			}
			else
			{
				rom.Set(0x51, 2, 2, 3);
			}
		}

		private static void ModifyConfig_PinEnlarge(T9xGuiInfo info, WordModeAccessor rom)
		{
			// Key
			int rangeStart = 0x3F;

			int keyCount = info.KeyInfoList.Count;
			// Keys 0 to 3 use a 2-bit field at bit 5 of word 0x3F + i; any other mode leaves those
			// bits unchanged.
			for (int i = 0; i < keyCount && i < 4; i++)
			{
				TouchKeyScanTimeFactor enlargeMode = info.KeyInfoList[i].EnlargeMode;
				if (enlargeMode == TouchKeyScanTimeFactor.Normal)
				{
					// TimeFactor = 3
					rom.Set(rangeStart + i, 5, 2, 3);
				}
				else if (enlargeMode == TouchKeyScanTimeFactor.Twice)
				{
					// TimeFactor = 2
					rom.Set(rangeStart + i, 5, 2, 2);
				}
				else if (enlargeMode == TouchKeyScanTimeFactor.ThreeTimes)
				{
					// TimeFactor = 0
					rom.Set(rangeStart + i, 5, 2, 0);
				}
			}
			// Keys 4 to 7 use a 1-bit field at bit 5, and ThreeTimes leaves it unchanged; keys
			// beyond the eighth are ignored.
			for (int i = 4; i < keyCount && i < 8; i++)
			{
				TouchKeyScanTimeFactor enlargeMode = info.KeyInfoList[i].EnlargeMode;
				if (enlargeMode == TouchKeyScanTimeFactor.Normal)
				{
					// TimeFactor = 1
					rom.Set(rangeStart + i, 5, 1, 1);
				}
				else if (enlargeMode == TouchKeyScanTimeFactor.Twice)
				{
					// TimeFactor = 0
					rom.Set(rangeStart + i, 5, 1, 0);
				}
			}

			// Group
			int groupCount = info.GroupInfoList.Count;
			// Only groups 4 to 7 are written, to bit 6 of words 0x43 to 0x46.
			for (int i = 4; i < groupCount && i < 8; i++)
			{
				if (info.GroupInfoList[i].IsEnlargeMode)
				{
					// TimeFactor = 0
					rom.Set(rangeStart + i, 6, 1, 0);
				}
				else
				{
					// TimeFactor = 1
					rom.Set(rangeStart + i, 6, 1, 1);
				}
			}
		}

		private static void ModifyConfig_ScanMode(T9xGuiInfo info, WordModeAccessor rom)
		{
			ScanMode scanMode = info.ScanMode;
			if (scanMode == ScanMode.Binary)
			{
				rom.Set(0x51, 0, 1, 1);
			}
			else if (scanMode == ScanMode.SingleLine)
			{
				rom.Set(0x51, 0, 1, 0);
			}
		}

		private static void ModifyConfig_TpNoScan(T9xGuiInfo info, WordModeAccessor rom)
		{
			if (info.IsTpNoScanEnable)
			{
				// SpValue = 0
				rom.Set(0x53, 1, 1, 0);
			}
			else
			{
				// SpValue = 1
				rom.Set(0x53, 1, 1, 1);
			}
		}

		private class WordModeAccessor
		{
			private byte[] _data;

			public WordModeAccessor(byte[] data)
			{
				_data = data;
			}

			/// <summary>
			/// Example: Set(0x51, 2, 2, 3) works on byte 0xA2, clears it with mask 0x0C and ORs in
			/// 3 &lt;&lt; 2.
			/// </summary>
			public void Set(int addrInWord, int bitOffset, int bitWidth, int value)
			{
				// bit 0..7 on lower address
				if (bitOffset < 8 && bitOffset + bitWidth >= 8)
				{
					int lowerWidth = 8 - bitOffset;
					Set(addrInWord, bitOffset, lowerWidth, value & ((1 << lowerWidth) - 1));
					Set(addrInWord, 8, bitWidth - lowerWidth, value >> lowerWidth);
					return;
				}

				int addr = addrInWord * 2;
				if (bitOffset >= 8)
				{
					bitOffset -= 8;
					addr++;
				}
				_data[addr] &= unchecked((byte)~(((1 << bitWidth) - 1) << bitOffset));
				_data[addr] |= unchecked((byte)(value << bitOffset));
			}
		}
	}
}
