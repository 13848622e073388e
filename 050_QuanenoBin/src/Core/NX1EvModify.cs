using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Bin.Properties;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// Builds the evaluation image for NX1 chips: boot block, program code, option bytes, XIP data
	/// and SPI data, and their header fields.
	/// </summary>
	internal class NX1EvModify : absEvModify
	{
		public NX1EvModify(IBinFile binFile) : base(binFile)
		{
		}

		protected BaseViewBinFile ViewBinFile
		{
			get
			{
				return this.BinFile as BaseViewBinFile;
			}
		}

		internal override void Execute()
		{
			NX_AbstractConfig nx_AbstractConfig = this.Config as NX_AbstractConfig;
			if (nx_AbstractConfig != null)
			{
				switch (nx_AbstractConfig.ConfigType)
				{
				case NXConfigType.Boot:
					base.EvBuffer = this.GetBootCode(nx_AbstractConfig.ByteMode);
					return;
				case NXConfigType.Option:
				{
					// The option image is the first 384 bytes of the patched program code, so the
					// program code must be at least that long or the copy throws.
					byte[] array = new byte[384];
					Buffer.BlockCopy(this.GetProgramCode().ToArray<byte>(), 0, array, 0, array.Length);
					// 356 is the offset handed to the option buffer; it is where the option bytes
					// patched in GetProgramCode begin.
					base.EvBuffer = new NX1EvOptionBuffer(array, 356);
					return;
				}
				case NXConfigType.Program:
					base.EvBuffer = this.GetProgramCode();
					return;
				case NXConfigType.SpiData:
					base.EvBuffer = this.GetSpiData(nx_AbstractConfig.Offset);
					return;
				case NXConfigType.XIP:
					base.EvBuffer = this.GetXipData();
					return;
				case NXConfigType.All:
					// Only the program code is rebuilt here; XIP and SPI data are kept as found in
					// the existing header.
					base.EvBuffer = this.GetAllBuffer(true, false, false);
					return;
				}
			}
			base.EvBuffer = new ByteBuffer(new byte[0]);
		}

		/// <summary>
		/// Header layout inside the first 1024 bytes: 973..975 and 976..978 hold 24-bit XIP and SPI
		/// sums, 996 the marker, then size/offset pairs for program (1000/1004), XIP (1008/1012)
		/// and SPI (1016/1020). The result is the same length as the config buffer.
		/// </summary>
		protected ByteBuffer GetAllBuffer(bool program, bool xip, bool spiData)
		{
			NX_Config nx_Config = this.Config as NX_Config;
			ByteBuffer result;
			if (nx_Config != null)
			{
				using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(nx_Config.Buffer.ToArray<byte>())))
				{
					binaryReader.BaseStream.Position = 996L;
					// Without the marker at 996 the buffer has no usable header, so a fresh boot
					// block is laid down and all three sections start empty.
					bool flag = binaryReader.ReadUInt32() == 1230217836U;
					byte[] array = new byte[nx_Config.Buffer.Length];
					ByteBuffer byteBuffer = new ByteBuffer(0L);
					ByteBuffer byteBuffer2 = new ByteBuffer(0L);
					ByteBuffer byteBuffer3 = new ByteBuffer(0L);
					if (!flag)
					{
						ByteBuffer bootCode = this.GetBootCode(nx_Config.ByteMode);
						for (int i = 0; i < bootCode.Length; i++)
						{
							array[i] = bootCode[i];
						}
					}
					else
					{
						binaryReader.BaseStream.Position = 0L;
						// With the marker, the existing boot block and header are copied and each
						// section is read back using its stored size and offset.
						binaryReader.Read(array, 0, 1024);
						binaryReader.BaseStream.Position = 1000L;
						uint num = binaryReader.ReadUInt32();
						uint num2 = binaryReader.ReadUInt32();
						uint num3 = binaryReader.ReadUInt32();
						uint num4 = binaryReader.ReadUInt32();
						uint num5 = binaryReader.ReadUInt32();
						uint num16 = binaryReader.ReadUInt32();
						byte[] array2 = NX1EvModify.ReadBlock(binaryReader, num, num2);
						byteBuffer = new ByteBuffer(array2);
						array2 = NX1EvModify.ReadBlock(binaryReader, num3, num4);
						byteBuffer2 = new ByteBuffer(array2);
						array2 = NX1EvModify.ReadBlock(binaryReader, num5, num16);
						byteBuffer3 = new ByteBuffer(array2);
					}
					if (program)
					{
						// Program code goes at the very end of the image. For example, with a
						// 65536-byte image and 8192 bytes of code, the code starts at 57344, which
						// is the value stored at 1004.
						byteBuffer = this.GetProgramCode();
					}
					for (int j = 0; j < byteBuffer.Length; j++)
					{
						array[array.Length - byteBuffer.Length + j] = byteBuffer[j];
					}
					// An empty section stores offset 0 rather than the image length.
					byte[] bytes = BitConverter.GetBytes((byteBuffer.Length == 0L) ? 0U : ((uint)(array.Length - byteBuffer.Length)));
					for (int k = 0; k < bytes.Length; k++)
					{
						array[1004 + k] = bytes[k];
					}
					byte[] bytes2 = BitConverter.GetBytes((uint)byteBuffer.Length);
					for (int l = 0; l < bytes2.Length; l++)
					{
						array[1000 + l] = bytes2[l];
					}
					if (xip)
					{
						byteBuffer2 = this.GetXipData();
					}
					for (int m = 0; m < byteBuffer2.Length; m++)
					{
						// XIP data always starts right after the 1024-byte header.
						array[1024 + m] = byteBuffer2[m];
					}
					byte[] bytes3 = BitConverter.GetBytes((byteBuffer2.Length == 0L) ? 0U : 1024U);
					// The sum wraps as a uint, and only its low three bytes are stored.
					byte[] bytes4 = BitConverter.GetBytes(byteBuffer2.Aggregate(0U, (uint current, byte data) => current + (uint)data));
					for (int n = 0; n < 3; n++)
					{
						array[973 + n] = bytes4[n];
					}
					// This writes the same four bytes twice; the second loop changes nothing.
					for (int num6 = 0; num6 < bytes3.Length; num6++)
					{
						array[1012 + num6] = bytes3[num6];
					}
					for (int num7 = 0; num7 < bytes3.Length; num7++)
					{
						array[1012 + num7] = bytes3[num7];
					}
					byte[] bytes5 = BitConverter.GetBytes((uint)byteBuffer2.Length);
					for (int num8 = 0; num8 < bytes5.Length; num8++)
					{
						array[1008 + num8] = bytes5[num8];
					}
					if (spiData)
					{
						// The SPI offset passed to GetSpiData is rounded up to a 4096-byte
						// boundary when XIP data is present. For example, 1024 + 5000 = 6024
						// becomes 8192.
						long num9 = 1024L + byteBuffer2.Length;
						if (byteBuffer2.Length != 0L && num9 % 4096L != 0L)
						{
							num9 += 4096L - num9 % 4096L;
						}
						byteBuffer3 = this.GetSpiData((int)num9);
					}
					// The data is placed at 1024 + XIP length without that rounding, so this
					// placement can differ from the offset given to GetSpiData.
					uint num10 = (uint)(1024L + (long)byteBuffer2.Length);
					for (int num11 = 0; num11 < byteBuffer3.Length; num11++)
					{
						array[(long)((ulong)num10) + (long)num11] = byteBuffer3[num11];
					}
					byte[] bytes6 = BitConverter.GetBytes((byteBuffer3.Length == 0L) ? 0U : num10);
					// Four bytes, 16 from the end of the SPI data, are zeroed before summing. This
					// needs at least 16 bytes of SPI data and changes the buffer itself.
					if (byteBuffer3.Length != 0L)
					{
						for (int num12 = 0; num12 < 4; num12++)
						{
							byteBuffer3[byteBuffer3.Length - 16L + num12] = 0;
						}
					}
					// Only the low 24 bits of the SPI sum are kept, matching the three bytes
					// written at 976.
					byte[] bytes7 = BitConverter.GetBytes((byteBuffer3.Length == 0L) ? 0U : (byteBuffer3.Aggregate(0U, (uint current, byte data) => current + (uint)data) & 16777215U));
					for (int num13 = 0; num13 < 3; num13++)
					{
						array[976 + num13] = bytes7[num13];
					}
					for (int num14 = 0; num14 < bytes6.Length; num14++)
					{
						array[1020 + num14] = bytes6[num14];
					}
					byte[] bytes8 = BitConverter.GetBytes((uint)byteBuffer3.Length);
					for (int num15 = 0; num15 < bytes8.Length; num15++)
					{
						array[1016 + num15] = bytes8[num15];
					}
					result = new ByteBuffer(array);
				}
				return result;
			}
			return new ByteBuffer(0L);
		}

		/// <summary>
		/// Returns a 1024-byte block: base boot code, the header marker at 996, and bytes 973..995
		/// taken from the SPI raw data when present.
		/// </summary>
		protected ByteBuffer GetBootCode(byte byteMode)
		{
			byte[] array = new byte[1024];
			byte[] array2 = this.GetBaseBootCode(byteMode).ToArray<byte>();
			Buffer.BlockCopy(array2, 0, array, 0, array2.Length);
			byte[] bytes = BitConverter.GetBytes(1230217836U);
			Buffer.BlockCopy(bytes, 0, array, 996, bytes.Length);
			BinBufferResult rawData = this.ViewBinFile.GetRawData(RawDataType.SPI);
			// Outside this chip family the SPI raw data is itself a bin file; its own SPI section
			// is used, and if it fails to parse the block is returned without bytes 973..995.
			if (rawData.Ok && this.ViewBinFile.Chip.ChipFamily != ChipFamily.VG4202_V4002G_V4002GLX)
			{
				using (MemoryStream memoryStream = new MemoryStream(rawData.Buffer.ToArray<byte>()))
				{
					BinFileResult binFileResult = BinFileManager.Read(memoryStream, true);
					if (!binFileResult.IsReadOk)
					{
						return new ByteBuffer(array);
					}
					rawData = binFileResult.BinFile.GetRawData(RawDataType.SPI);
				}
			}
			if (rawData.Ok)
			{
				// Only 973..995 are copied, which covers the checksums; the marker and size/offset
				// fields stay those of this block.
				for (int i = 973; i < 996; i++)
				{
					array[i] = rawData.Buffer[i];
				}
			}
			return new ByteBuffer(array);
		}

		private ByteBuffer GetBaseBootCode(byte byteMode)
		{
			if (this.Id != EvId.NX1)
			{
				return new ByteBuffer(0L);
			}
			Tuple<string, bool> tuple = Tuple.Create<string, bool>("nx1_boot_block", true);
			// Revision 0 or below uses VerA, 1..2 uses VerB, and anything higher uses the default
			// block. Only the default block gets its byte-mode bit patched.
			if (this.Revision <= 0)
			{
				tuple = Tuple.Create<string, bool>("nx1_boot_block_VerA", false);
			}
			else if ((int)this.Revision <= 2)
			{
				tuple = Tuple.Create<string, bool>("nx1_boot_block_VerB", false);
			}
			// The resource array is patched directly, not copied. The 1024-byte target means the
			// resource must not be longer than that.
			byte[] array = Properties.Resources.ResourceManager.GetObject(tuple.Item1) as byte[];
			if (array != null && tuple.Item2)
			{
				if (byteMode == 4)
				{
					// Byte mode 4 clears bit 0 of byte 495; any other mode sets it.
					array[495] = (byte)((int)array[495] & 254);
				}
				else
				{
					array[495] = (byte)((int)array[495] | 1);
				}
			}
			if (array == null)
			{
				return new ByteBuffer(0L);
			}
			return new ByteBuffer(array);
		}

		/// <summary>
		/// Patches option bytes 356..379 of the program code according to revision, clock, voltage,
		/// chip and tool version. Later steps overwrite earlier ones where they touch the same
		/// bits.
		/// </summary>
		protected virtual ByteBuffer GetProgramCode()
		{
			byte[] array = this.ViewBinFile.EvBuffer.ToArray<byte>();
			if (this.Revision <= 0)
			{
				// Bit 7 of byte 368 records whether the revision is greater than 0.
				array[368] &= 127;
			}
			else
			{
				array[368] |= 128;
			}
			// LVR codes per voltage: the first table is for revision 0 or below, the second for
			// later revisions.
			Dictionary<VoltageType, byte> dictionary = new Dictionary<VoltageType, byte>();
			dictionary.Add(VoltageType.V30, 127);
			dictionary.Add(VoltageType.V29, 207);
			dictionary.Add(VoltageType.V28, 111);
			dictionary.Add(VoltageType.V27, 254);
			dictionary.Add(VoltageType.V26, 63);
			dictionary.Add(VoltageType.V25, 235);
			dictionary.Add(VoltageType.V24, 79);
			dictionary.Add(VoltageType.V23, 243);
			dictionary.Add(VoltageType.V22, 233);
			dictionary.Add(VoltageType.V21, 166);
			dictionary.Add(VoltageType.V20, 51);
			dictionary.Add(VoltageType.V19, 23);
			dictionary.Add(VoltageType.V18, 64);
			dictionary.Add(VoltageType.V17, 16);
			dictionary.Add(VoltageType.V16, 1);
			Dictionary<VoltageType, byte> dictionary2 = new Dictionary<VoltageType, byte>();
			dictionary2.Add(VoltageType.V30, 62);
			dictionary2.Add(VoltageType.V29, 102);
			dictionary2.Add(VoltageType.V28, 59);
			dictionary2.Add(VoltageType.V27, 46);
			dictionary2.Add(VoltageType.V26, 44);
			dictionary2.Add(VoltageType.V25, 99);
			dictionary2.Add(VoltageType.V24, 31);
			dictionary2.Add(VoltageType.V23, 29);
			dictionary2.Add(VoltageType.V22, 27);
			dictionary2.Add(VoltageType.V21, 25);
			dictionary2.Add(VoltageType.V20, 36);
			dictionary2.Add(VoltageType.V19, 80);
			dictionary2.Add(VoltageType.V18, 11);
			dictionary2.Add(VoltageType.V17, 33);
			dictionary2.Add(VoltageType.V16, 6);
			Dictionary<VoltageType, byte> dictionary3 = new Dictionary<VoltageType, byte>();
			dictionary3.Add(VoltageType.V33, 239);
			dictionary3.Add(VoltageType.V30, 255);
			dictionary3.Add(VoltageType.V28, 223);
			dictionary3.Add(VoltageType.V27, 223);
			dictionary3.Add(VoltageType.V25, 207);
			dictionary3.Add(VoltageType.V23, 207);
			Dictionary<OscillatorClockType, byte> dictionary4 = new Dictionary<OscillatorClockType, byte>();
			dictionary4.Add(OscillatorClockType.M32, dictionary3[VoltageType.V33]);
			dictionary4.Add(OscillatorClockType.M24, dictionary3[VoltageType.V27]);
			dictionary4.Add(OscillatorClockType.M16, dictionary3[VoltageType.V25]);
			dictionary4.Add(OscillatorClockType.M12, dictionary3[VoltageType.V25]);
			Dictionary<OscillatorClockType, byte> dictionary5 = new Dictionary<OscillatorClockType, byte>();
			dictionary5.Add(OscillatorClockType.M32, dictionary3[VoltageType.V33]);
			dictionary5.Add(OscillatorClockType.M24, dictionary3[VoltageType.V27]);
			dictionary5.Add(OscillatorClockType.M16, dictionary3[VoltageType.V27]);
			dictionary5.Add(OscillatorClockType.M12, dictionary3[VoltageType.V23]);
			Option<OscillatorClockType> option;
			// Byte 369 is chosen by clock, with the table depending on mask ROM id; an unlisted
			// clock gets the V30 value.
			if (this.BinFile.TryGetOption<OscillatorClockType>(OptionItem.OscillatorClock, out option))
			{
				IMaskRom body = MaskRomManager.GetBody(this.BinFile.Chip.ChipName);
				Dictionary<OscillatorClockType, byte> dictionary6 = (new MaskRomId[]
				{
					MaskRomId.A00001B,
					MaskRomId.A00001G
				}.Any((MaskRomId id) => id == ((body != null) ? new MaskRomId?(body.Id) : null))) ? dictionary5 : dictionary4;
				array[369] = (dictionary6.ContainsKey(option.Value) ? dictionary6[option.Value] : dictionary3[VoltageType.V30]);
				this.SetLVR(array, body, option.Value, (this.Revision <= 0) ? dictionary : dictionary2);
			}
			Option<VoltageType> option2;
			if (this.BinFile.TryGetOption<VoltageType>(OptionItem.CoreSPIFlashVoltage, out option2))
			{
				// When a core SPI flash voltage option exists it replaces the clock-based value,
				// and an unlisted voltage falls back to V28.
				array[369] = dictionary3[dictionary3.ContainsKey(option2.Value) ? option2.Value : VoltageType.V28];
			}
			Option<OscillatorType> option3;
			Option<int> option4;
			// This block reads option.Value from the oscillator clock option, so it relies on that
			// option having been found above.
			if (this.BinFile.TryGetOption<OscillatorType>(OptionItem.HighOscillatorFrequency, out option3) && this.BinFile.TryGetOption<int>(OptionItem.Configuration_Version, out option4) && option4.Value <= 6 && new OscillatorType[]
			{
				OscillatorType.E_XT,
				OscillatorType.E_HXT
			}.Any((OscillatorType type) => type == option3.Value))
			{
				Dictionary<OscillatorClockType, byte> dictionary7 = new Dictionary<OscillatorClockType, byte>();
				dictionary7.Add(OscillatorClockType.M32, 3);
				dictionary7.Add(OscillatorClockType.M24, 2);
				dictionary7.Add(OscillatorClockType.M16, 1);
				dictionary7.Add(OscillatorClockType.M12, 0);
				Dictionary<OscillatorClockType, byte> dictionary8 = dictionary7;
				// A two-bit clock code is split up: bit 0 goes to bit 3 of byte 357, and bit 1 to
				// bit 3 of byte 365.
				byte b = dictionary8[dictionary8.ContainsKey(option.Value) ? option.Value : OscillatorClockType.M32];
				array[357] = (byte)((int)array[357] & 247);
				array[357] = (byte)((int)array[357] | (int)((b & 1) << 3));
				array[365] = (byte)((int)array[365] & 247);
				array[365] = (byte)((int)array[365] | (int)((b & 2) << 2));
			}
			array[375] = byte.MaxValue;
			array[376] = 85;
			array[377] = (byte)((int)(array[377] & 128) | 34);
			array[378] = (byte)((int)(array[378] & 248) | 3);
			array[379] = (byte)((int)(array[379] & 240) | 2);
			if (this.BinFile.Chip.OtpPN == OtpId.A00001C1B1869)
			{
				Option<string> option5;
				if (this.BinFile.TryGetOption<string>(OptionItem.ToolName, out option5))
				{
					ProductVersion productVersion = ParseFactory.ParseVersionString(option5.Value, null);
					ToolId toolId = ParseFactory.ParseToolNameToolId(option5.Value);
					if (productVersion != null)
					{
						Dictionary<ToolId, Quaneno.Core.Version> dictionary9 = new Dictionary<ToolId, Quaneno.Core.Version>();
						dictionary9.Add(ToolId.NyPlanEF, new Quaneno.Core.Version(1, 0, 0, 0));
						dictionary9.Add(ToolId.NyPlanG2, new Quaneno.Core.Version(2, 70, 0, 0));
						// The tool patch applies only when the tool version is at or below its
						// listed major.minor.
						if (dictionary9.Any((KeyValuePair<ToolId, Quaneno.Core.Version> tool) => toolId == tool.Key && !(productVersion.CompareTo(tool.Value.Major, tool.Value.Minor) > 0)))
						{
							array[364] = 0;
							array[365] = (byte)((int)array[365] & 191);
							array[366] = (byte)((int)array[366] & 254);
							array[367] = (byte)((int)array[367] & 223);
							array[358] = (byte)((int)(array[358] & 192) | 3);
							array[358] = (byte)((int)array[358] | 24);
						}
					}
				}
			}
			if (new OtpId[]
			{
				OtpId.A000010C1913
			}.Any((OtpId id) => id == this.BinFile.Chip.OtpPN))
			{
				array[356] &= 223;
			}
			if (new OtpId[]
			{
				OtpId.A00001C1S1868,
				OtpId.A00001G1S1911
			}.Any((OtpId id) => id == this.BinFile.Chip.OtpPN))
			{
				array[356] &= 223;
				array[368] = (byte)((int)array[368] & 243);
				array[372] = (byte)((int)array[372] & 127);
			}
			Otp otp = OtpManager.GetBody(this.BinFile.Chip.OtpPN);
			if (this.BinFile.Chip.OtpPN == OtpId.A00001C1A1867 || NX1EvModify.IsGroup(otp, OtpId.A00001C2B1867))
			{
				array[356] = (byte)((int)array[356] & 191);
				array[357] = (byte)((int)array[357] & 191);
			}
			if (new OtpId[]
			{
				OtpId.A00001C1S1868,
				OtpId.A00001G1S1911,
				OtpId.A000010C1913
			}.Any((OtpId id) => id == this.BinFile.Chip.OtpPN) || otp.IsMCP)
			{
				array[373] = (byte)((int)array[373] & 251);
			}
			// Bit 4 of byte 357 is moved to bit 7 of byte 359 before bit 4 is forced on. Swapping
			// these two steps would lose the original bit.
			if (new List<OtpId>(OtpManager.GetRealSameGroup(OtpId.A00001E1B1976)).Any((OtpId localOtp) => localOtp == otp.Id) && this.Revision > 0)
			{
				array[359] = (byte)((int)array[359] & 127);
				array[359] = (byte)((int)array[359] | ((int)(array[357] & 16) << 3));
				array[357] = (byte)((int)(array[357] & 239) | 16);
			}
			return new ByteBuffer(array);
		}

		/// <summary>
		/// The length is clamped to what the stream holds past the offset, so an out-of-range
		/// offset gives an empty block instead of throwing.
		/// </summary>
		private static byte[] ReadBlock(BinaryReader reader, uint length, uint offset)
		{
			long available = Math.Max(0L, reader.BaseStream.Length - (long)((ulong)offset));
			byte[] block = new byte[Math.Min((long)((ulong)length), available)];
			reader.BaseStream.Position = (long)((ulong)offset);
			reader.Read(block, 0, block.Length);
			return block;
		}

		/// <summary>
		/// True only for MCP parts that are the given id or in its real group.
		/// </summary>
		private static bool IsGroup(Otp otp, OtpId id)
		{
			return otp.IsMCP && (otp.Id == id || new List<OtpId>(OtpManager.GetRealSameGroup(otp.Id)).Any((OtpId localOtp) => localOtp == id));
		}

		private void SetLVR(byte[] outBuffer, IMaskRom rom, OscillatorClockType osc, IDictionary<VoltageType, byte> lvrTable)
		{
			Dictionary<OscillatorClockType, Tuple<byte, byte>> dictionary = new Dictionary<OscillatorClockType, Tuple<byte, byte>>();
			dictionary.Add(OscillatorClockType.M32, Tuple.Create<byte, byte>(lvrTable[VoltageType.V27], lvrTable[VoltageType.V28]));
			dictionary.Add(OscillatorClockType.M24, Tuple.Create<byte, byte>(lvrTable[VoltageType.V24], lvrTable[VoltageType.V24]));
			dictionary.Add(OscillatorClockType.M16, Tuple.Create<byte, byte>(lvrTable[VoltageType.V20], lvrTable[VoltageType.V20]));
			dictionary.Add(OscillatorClockType.M12, Tuple.Create<byte, byte>(lvrTable[VoltageType.V18], lvrTable[VoltageType.V18]));
			if (dictionary.ContainsKey(osc))
			{
				// A ROM that supports LVR_V20AsV32_ takes the second value of the pair; this
				// matters only for M32.
				outBuffer[370] = (rom == null || !rom.Supports(HardwareFunction.LVR_V20AsV32_)) ? dictionary[osc].Item1 : dictionary[osc].Item2;
			}
			Option<VoltageType> option;
			// An explicit LVR option that is in the table overrides the clock default.
			if (this.BinFile.TryGetOption<VoltageType>(OptionItem.LVR, out option) && option.Value != VoltageType.UNKNOWN && lvrTable.ContainsKey(option.Value))
			{
				outBuffer[370] = lvrTable[option.Value];
			}
		}

		protected NX1EvOptionBuffer GetSpiData(int offset)
		{
			BinBufferResult rawData = this.ViewBinFile.GetRawData(RawDataType.SPI);
			if (rawData.Ok)
			{
				using (MemoryStream memoryStream = new MemoryStream(rawData.Buffer.ToArray<byte>()))
				{
					BinFileResult binFileResult = BinFileManager.Read(memoryStream, false);
					if (binFileResult.IsReadOk && binFileResult.BinFile.Chip.ChipFamily == ChipFamily.VG4202_V4002G_V4002GLX && binFileResult.BinFile.Chip.ChipSeries == ChipSeries.NX)
					{
						using (BinaryReader binaryReader = new BinaryReader(memoryStream))
						{
							binaryReader.BaseStream.Position = 996L;
							if (binaryReader.ReadUInt32() == 1230217836U)
							{
								binaryReader.BaseStream.Position = 1016L;
								uint num = binaryReader.ReadUInt32();
								uint num2 = binaryReader.ReadUInt32();
								binaryReader.BaseStream.Position = 1L;
								// Bit 2 of byte 1 decides whether the user-defined section is
								// adjusted for the new offset.
								bool flag = ((int)binaryReader.ReadByte() & 4) != 0;
								if (num2 != 0U)
								{
									byte[] array = NX1EvModify.ReadBlock(binaryReader, num, num2);
									if (array.Length > 32)
									{
										uint num3 = BitConverter.ToUInt32(array, 10);
										// The section pointer at byte 10 must be nonzero and leave
										// room for the 16-bit length it points to. Otherwise the
										// data is returned unchanged.
										if (!flag || num3 == 0U || num3 > (uint)(array.Length - 2))
										{
											// When nothing is adjusted, the buffer carries the
											// stored SPI offset rather than the requested one.
											return new NX1EvOptionBuffer(array, (int)num2);
										}
										ushort num4 = BitConverter.ToUInt16(array, (int)num3);
										if (num4 == 0)
										{
											return new NX1EvOptionBuffer(array, (int)num2);
										}
										return new NX1EvOptionBuffer(NX1SPIFunction.AdjustmentUserDefinedSection(array, offset, num3, num4), offset);
									}
									return new NX1EvOptionBuffer(array, (int)num2);
								}
							}
						}
					}
				}
			}
			return new NX1EvOptionBuffer(0L, 0);
		}

		/// <summary>
		/// Returns the stored XIP section of the SPI raw data. Both size and offset must be
		/// nonzero, or the result is empty.
		/// </summary>
		protected ByteBuffer GetXipData()
		{
			BinBufferResult rawData = this.ViewBinFile.GetRawData(RawDataType.SPI);
			if (rawData.Ok)
			{
				using (MemoryStream memoryStream = new MemoryStream(rawData.Buffer.ToArray<byte>()))
				{
					BinFileResult binFileResult = BinFileManager.Read(memoryStream, false);
					if (binFileResult.IsReadOk && binFileResult.BinFile.Chip.ChipFamily == ChipFamily.VG4202_V4002G_V4002GLX && binFileResult.BinFile.Chip.ChipSeries == ChipSeries.NX)
					{
						using (BinaryReader binaryReader = new BinaryReader(memoryStream))
						{
							binaryReader.BaseStream.Position = 996L;
							if (binaryReader.ReadUInt32() == 1230217836U)
							{
								binaryReader.BaseStream.Position = 1008L;
								uint num = binaryReader.ReadUInt32();
								uint num2 = binaryReader.ReadUInt32();
								if (num != 0U && num2 != 0U)
								{
									byte[] array = NX1EvModify.ReadBlock(binaryReader, num, num2);
									return new ByteBuffer(array);
								}
							}
						}
					}
				}
			}
			return new ByteBuffer(0L);
		}
	}
}
