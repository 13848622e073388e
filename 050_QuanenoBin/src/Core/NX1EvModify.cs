/*
 * Assembles NX1 EV images according to the config type: a 1024-byte boot block, a patched copy of
 * the program code, SPI or XIP data taken from an SPI bin file embedded in the raw data, or a
 * complete image that merges them all. Execute picks one path per call and stores its result in
 * EvBuffer. The complete image reuses the 1024-byte header region. GetAllBuffer writes the size,
 * offset and checksum fields there, and GetSpiData and GetXipData read the same fields back.
 * GetProgramCode patches option bytes 356 to 379 according to revision, OTP part and bin-file
 * options.
 */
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
	internal class NX1EvModify : absEvModify
	{
		public NX1EvModify(IBinFile binFile) : base(binFile)
		{
		}

		/// <summary>
		/// Every method below that reads raw data or the EV buffer dereferences this cast, so
		/// BinFile must be a BaseViewBinFile.
		/// </summary>
		protected BaseViewBinFile ViewBinFile
		{
			get
			{
				return this.BinFile as BaseViewBinFile;
			}
		}

		/// <summary>
		/// Each call stores one buffer in EvBuffer; a config that is not an NX_AbstractConfig, or a
		/// config type with no case, leaves an empty buffer.
		/// </summary>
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
					// The Option image is the first 384 bytes of the patched program code, which
					// covers the patched bytes 356 to 379; the program code must hold at least 384
					// bytes or BlockCopy throws.
					byte[] optionImage = new byte[384];
					Buffer.BlockCopy(this.GetProgramCode().ToArray<byte>(), 0, optionImage, 0, optionImage.Length);
					base.EvBuffer = new NX1EvOptionBuffer(optionImage, 356);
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
				// All regenerates only the program part; XIP and SPI data stay as found in an
				// existing header, or empty when there is none.
				case NXConfigType.All:
					base.EvBuffer = this.GetAllBuffer(true, false, false);
					return;
				}
			}
			base.EvBuffer = new ByteBuffer(new byte[0]);
		}

		/// <summary>
		/// Merges boot block, program, XIP and SPI data into one image the size of the NX_Config
		/// buffer; each flag makes that part freshly generated instead of reused. Bytes 0 to 1023
		/// hold boot block and header, XIP starts at 1024, SPI data follows XIP, and program code
		/// sits at the very end. A config that is not an NX_Config gives an empty buffer.
		/// </summary>
		protected ByteBuffer GetAllBuffer(bool program, bool xip, bool spiData)
		{
			NX_Config nx_Config = this.Config as NX_Config;
			ByteBuffer result;
			if (nx_Config != null)
			{
				using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(nx_Config.Buffer.ToArray<byte>())))
				{
					// The marker at 996 tells whether the config buffer already holds a header;
					// the buffer must reach at least byte 999 for this read.
					binaryReader.BaseStream.Position = 996L;
					bool hasHeader = binaryReader.ReadUInt32() == 1230217836U;
					byte[] image = new byte[nx_Config.Buffer.Length];
					ByteBuffer programBuffer = new ByteBuffer(0L);
					ByteBuffer xipBuffer = new ByteBuffer(0L);
					ByteBuffer spiBuffer = new ByteBuffer(0L);
					// Without a header the image starts from a fresh boot block and all three
					// parts stay empty unless a flag regenerates them.
					if (!hasHeader)
					{
						ByteBuffer bootCode = this.GetBootCode(nx_Config.ByteMode);
						for (int i = 0; i < bootCode.Length; i++)
						{
							image[i] = bootCode[i];
						}
					}
					else
					{
						// With a header the first 1024 bytes are reused and each part is read from
						// its size/offset pair at 1000 to 1023, clamped by ReadBlock to the
						// buffer's end.
						binaryReader.BaseStream.Position = 0L;
						binaryReader.Read(image, 0, 1024);
						binaryReader.BaseStream.Position = 1000L;
						uint programSize = binaryReader.ReadUInt32();
						uint programOffset = binaryReader.ReadUInt32();
						uint xipSize = binaryReader.ReadUInt32();
						uint xipOffset = binaryReader.ReadUInt32();
						uint spiSize = binaryReader.ReadUInt32();
						uint spiOffset = binaryReader.ReadUInt32();
						byte[] block = NX1EvModify.ReadBlock(binaryReader, programSize, programOffset);
						programBuffer = new ByteBuffer(block);
						block = NX1EvModify.ReadBlock(binaryReader, xipSize, xipOffset);
						xipBuffer = new ByteBuffer(block);
						block = NX1EvModify.ReadBlock(binaryReader, spiSize, spiOffset);
						spiBuffer = new ByteBuffer(block);
					}
					if (program)
					{
						programBuffer = this.GetProgramCode();
					}
					// Program code is right-aligned: in a 65536-byte image, 4096 bytes of code
					// occupy 61440 to 65535 and 61440 is written as the offset at 1004. An empty
					// program gets offset 0.
					for (int j = 0; j < programBuffer.Length; j++)
					{
						image[image.Length - programBuffer.Length + j] = programBuffer[j];
					}
					byte[] programOffsetBytes = BitConverter.GetBytes((programBuffer.Length == 0L) ? 0U : ((uint)(image.Length - programBuffer.Length)));
					for (int k = 0; k < programOffsetBytes.Length; k++)
					{
						image[1004 + k] = programOffsetBytes[k];
					}
					byte[] programSizeBytes = BitConverter.GetBytes((uint)programBuffer.Length);
					for (int l = 0; l < programSizeBytes.Length; l++)
					{
						image[1000 + l] = programSizeBytes[l];
					}
					if (xip)
					{
						xipBuffer = this.GetXipData();
					}
					for (int m = 0; m < xipBuffer.Length; m++)
					{
						image[1024 + m] = xipBuffer[m];
					}
					// XIP starts at 1024 when present. Its checksum is the byte sum as a uint, and
					// only its three low bytes land at 973 to 975 on a little-endian host.
					byte[] xipOffsetBytes = BitConverter.GetBytes((xipBuffer.Length == 0L) ? 0U : 1024U);
					byte[] xipSumBytes = BitConverter.GetBytes(xipBuffer.Aggregate(0U, (uint current, byte data) => current + (uint)data));
					for (int n = 0; n < 3; n++)
					{
						image[973 + n] = xipSumBytes[n];
					}
					for (int i = 0; i < xipOffsetBytes.Length; i++)
					{
						image[1012 + i] = xipOffsetBytes[i];
					}
					for (int i = 0; i < xipOffsetBytes.Length; i++)
					{
						image[1012 + i] = xipOffsetBytes[i];
					}
					byte[] xipSizeBytes = BitConverter.GetBytes((uint)xipBuffer.Length);
					for (int i = 0; i < xipSizeBytes.Length; i++)
					{
						image[1008 + i] = xipSizeBytes[i];
					}
					if (spiData)
					{
						// The offset handed to GetSpiData is rounded up to a 4096 boundary when
						// XIP is present: 5000 bytes of XIP gives 6024, which becomes 8192.
						// Without XIP it stays 1024.
						long alignedSpiOffset = 1024L + xipBuffer.Length;
						if (xipBuffer.Length != 0L && alignedSpiOffset % 4096L != 0L)
						{
							alignedSpiOffset += 4096L - alignedSpiOffset % 4096L;
						}
						spiBuffer = this.GetSpiData((int)alignedSpiOffset);
					}
					uint spiStart = (uint)(1024L + (long)xipBuffer.Length);
					for (int i = 0; i < spiBuffer.Length; i++)
					{
						image[(long)((ulong)spiStart) + (long)i] = spiBuffer[i];
					}
					byte[] spiOffsetBytes = BitConverter.GetBytes((spiBuffer.Length == 0L) ? 0U : spiStart);
					// Four bytes starting 16 from the end are zeroed in spiBuffer after its bytes
					// were copied into the image, so the image keeps them while the 24-bit
					// checksum at 976 to 978 is summed without them.
					if (spiBuffer.Length != 0L)
					{
						for (int i = 0; i < 4; i++)
						{
							spiBuffer[spiBuffer.Length - 16L + i] = 0;
						}
					}
					byte[] spiSumBytes = BitConverter.GetBytes((spiBuffer.Length == 0L) ? 0U : (spiBuffer.Aggregate(0U, (uint current, byte data) => current + (uint)data) & 16777215U));
					for (int i = 0; i < 3; i++)
					{
						image[976 + i] = spiSumBytes[i];
					}
					// The SPI offset goes to 1020 and the size to 1016; the offset is 0 when there
					// is no SPI data.
					for (int i = 0; i < spiOffsetBytes.Length; i++)
					{
						image[1020 + i] = spiOffsetBytes[i];
					}
					byte[] spiSizeBytes = BitConverter.GetBytes((uint)spiBuffer.Length);
					for (int i = 0; i < spiSizeBytes.Length; i++)
					{
						image[1016 + i] = spiSizeBytes[i];
					}
					result = new ByteBuffer(image);
				}
				return result;
			}
			return new ByteBuffer(0L);
		}

		/// <summary>
		/// Builds the 1024-byte boot block: base boot code at the start, the header marker at 996,
		/// and bytes 973 to 995 taken from the SPI raw data when it exists. For chips outside the
		/// VG4202 family the SPI raw data is itself a bin file, so it is parsed and its own SPI raw
		/// data is used; if that parse fails, the block is returned without those bytes.
		/// </summary>
		protected ByteBuffer GetBootCode(byte byteMode)
		{
			byte[] bootBlock = new byte[1024];
			byte[] baseBootCode = this.GetBaseBootCode(byteMode).ToArray<byte>();
			Buffer.BlockCopy(baseBootCode, 0, bootBlock, 0, baseBootCode.Length);
			byte[] marker = BitConverter.GetBytes(1230217836U);
			Buffer.BlockCopy(marker, 0, bootBlock, 996, marker.Length);
			BinBufferResult rawData = this.ViewBinFile.GetRawData(RawDataType.SPI);
			if (rawData.Ok && this.ViewBinFile.Chip.ChipFamily != ChipFamily.VG4202_V4002G_V4002GLX)
			{
				using (MemoryStream memoryStream = new MemoryStream(rawData.Buffer.ToArray<byte>()))
				{
					BinFileResult binFileResult = BinFileManager.Read(memoryStream, true);
					if (!binFileResult.IsReadOk)
					{
						return new ByteBuffer(bootBlock);
					}
					rawData = binFileResult.BinFile.GetRawData(RawDataType.SPI);
				}
			}
			if (rawData.Ok)
			{
				// This range holds the XIP and SPI checksum fields written by GetAllBuffer; the
				// source must be at least 996 bytes long.
				for (int i = 973; i < 996; i++)
				{
					bootBlock[i] = rawData.Buffer[i];
				}
			}
			return new ByteBuffer(bootBlock);
		}

		/// <summary>
		/// Gives an empty buffer for any EV id other than NX1 or when the resource is missing.
		/// Revision 0 or below selects VerA, 1 and 2 select VerB, and later revisions use the
		/// default block.
		/// </summary>
		private ByteBuffer GetBaseBootCode(byte byteMode)
		{
			if (this.Id != EvId.NX1)
			{
				return new ByteBuffer(0L);
			}
			Tuple<string, bool> bootBlockResource = Tuple.Create<string, bool>("nx1_boot_block", true);
			if (this.Revision <= 0)
			{
				bootBlockResource = Tuple.Create<string, bool>("nx1_boot_block_VerA", false);
			}
			else if ((int)this.Revision <= 2)
			{
				bootBlockResource = Tuple.Create<string, bool>("nx1_boot_block_VerB", false);
			}
			byte[] bootBlock = Properties.Resources.ResourceManager.GetObject(bootBlockResource.Item1) as byte[];
			// Only the default block is patched: bit 0 of byte 495 is cleared for byte mode 4 and
			// set for any other mode.
			if (bootBlock != null && bootBlockResource.Item2)
			{
				if (byteMode == 4)
				{
					bootBlock[495] = (byte)((int)bootBlock[495] & 254);
				}
				else
				{
					bootBlock[495] = (byte)((int)bootBlock[495] | 1);
				}
			}
			if (bootBlock == null)
			{
				return new ByteBuffer(0L);
			}
			return new ByteBuffer(bootBlock);
		}

		/// <summary>
		/// Patches a copy of the view file's EV buffer; the steps run in a fixed order because
		/// several write the same bytes, and later ones win.
		/// </summary>
		protected virtual ByteBuffer GetProgramCode()
		{
			byte[] programCode = this.ViewBinFile.EvBuffer.ToArray<byte>();
			if (this.Revision <= 0)
			{
				programCode[368] &= 127;
			}
			else
			{
				programCode[368] |= 128;
			}
			// LVR codes per voltage for revision 0 or below; SetLVR uses them for byte 370.
			Dictionary<VoltageType, byte> lvrCodesRevision0 = new Dictionary<VoltageType, byte>();
			lvrCodesRevision0.Add(VoltageType.V30, 127);
			lvrCodesRevision0.Add(VoltageType.V29, 207);
			lvrCodesRevision0.Add(VoltageType.V28, 111);
			lvrCodesRevision0.Add(VoltageType.V27, 254);
			lvrCodesRevision0.Add(VoltageType.V26, 63);
			lvrCodesRevision0.Add(VoltageType.V25, 235);
			lvrCodesRevision0.Add(VoltageType.V24, 79);
			lvrCodesRevision0.Add(VoltageType.V23, 243);
			lvrCodesRevision0.Add(VoltageType.V22, 233);
			lvrCodesRevision0.Add(VoltageType.V21, 166);
			lvrCodesRevision0.Add(VoltageType.V20, 51);
			lvrCodesRevision0.Add(VoltageType.V19, 23);
			lvrCodesRevision0.Add(VoltageType.V18, 64);
			lvrCodesRevision0.Add(VoltageType.V17, 16);
			lvrCodesRevision0.Add(VoltageType.V16, 1);
			Dictionary<VoltageType, byte> lvrCodesLaterRevisions = new Dictionary<VoltageType, byte>();
			lvrCodesLaterRevisions.Add(VoltageType.V30, 62);
			lvrCodesLaterRevisions.Add(VoltageType.V29, 102);
			lvrCodesLaterRevisions.Add(VoltageType.V28, 59);
			lvrCodesLaterRevisions.Add(VoltageType.V27, 46);
			lvrCodesLaterRevisions.Add(VoltageType.V26, 44);
			lvrCodesLaterRevisions.Add(VoltageType.V25, 99);
			lvrCodesLaterRevisions.Add(VoltageType.V24, 31);
			lvrCodesLaterRevisions.Add(VoltageType.V23, 29);
			lvrCodesLaterRevisions.Add(VoltageType.V22, 27);
			lvrCodesLaterRevisions.Add(VoltageType.V21, 25);
			lvrCodesLaterRevisions.Add(VoltageType.V20, 36);
			lvrCodesLaterRevisions.Add(VoltageType.V19, 80);
			lvrCodesLaterRevisions.Add(VoltageType.V18, 11);
			lvrCodesLaterRevisions.Add(VoltageType.V17, 33);
			lvrCodesLaterRevisions.Add(VoltageType.V16, 6);
			// Codes for byte 369; the clock tables below reuse these entries, so M16 gives 207 on
			// most mask ROMs and 223 on A00001B or A00001G.
			Dictionary<VoltageType, byte> voltageCodes = new Dictionary<VoltageType, byte>();
			voltageCodes.Add(VoltageType.V33, 239);
			voltageCodes.Add(VoltageType.V30, 255);
			voltageCodes.Add(VoltageType.V28, 223);
			voltageCodes.Add(VoltageType.V27, 223);
			voltageCodes.Add(VoltageType.V25, 207);
			voltageCodes.Add(VoltageType.V23, 207);
			Dictionary<OscillatorClockType, byte> clockCodes = new Dictionary<OscillatorClockType, byte>();
			clockCodes.Add(OscillatorClockType.M32, voltageCodes[VoltageType.V33]);
			clockCodes.Add(OscillatorClockType.M24, voltageCodes[VoltageType.V27]);
			clockCodes.Add(OscillatorClockType.M16, voltageCodes[VoltageType.V25]);
			clockCodes.Add(OscillatorClockType.M12, voltageCodes[VoltageType.V25]);
			Dictionary<OscillatorClockType, byte> clockCodesA00001BG = new Dictionary<OscillatorClockType, byte>();
			clockCodesA00001BG.Add(OscillatorClockType.M32, voltageCodes[VoltageType.V33]);
			clockCodesA00001BG.Add(OscillatorClockType.M24, voltageCodes[VoltageType.V27]);
			clockCodesA00001BG.Add(OscillatorClockType.M16, voltageCodes[VoltageType.V27]);
			clockCodesA00001BG.Add(OscillatorClockType.M12, voltageCodes[VoltageType.V23]);
			Option<OscillatorClockType> clockOption;
			// Byte 369 first follows the oscillator clock, falling back to the V30 code for a
			// clock not in the table, and byte 370 gets its LVR code.
			if (this.BinFile.TryGetOption<OscillatorClockType>(OptionItem.OscillatorClock, out clockOption))
			{
				IMaskRom body = MaskRomManager.GetBody(this.BinFile.Chip.ChipName);
				Dictionary<OscillatorClockType, byte> bodyClockCodes = (new MaskRomId[]
				{
					MaskRomId.A00001B,
					MaskRomId.A00001G
				}.Any((MaskRomId id) => id == ((body != null) ? new MaskRomId?(body.Id) : null))) ? clockCodesA00001BG : clockCodes;
				programCode[369] = (bodyClockCodes.ContainsKey(clockOption.Value) ? bodyClockCodes[clockOption.Value] : voltageCodes[VoltageType.V30]);
				this.SetLVR(programCode, body, clockOption.Value, (this.Revision <= 0) ? lvrCodesRevision0 : lvrCodesLaterRevisions);
			}
			Option<VoltageType> flashVoltageOption;
			// A flash voltage option runs after the clock step and overwrites byte 369; an
			// unlisted voltage falls back to the V28 code.
			if (this.BinFile.TryGetOption<VoltageType>(OptionItem.CoreSPIFlashVoltage, out flashVoltageOption))
			{
				programCode[369] = voltageCodes[voltageCodes.ContainsKey(flashVoltageOption.Value) ? flashVoltageOption.Value : VoltageType.V28];
			}
			Option<OscillatorType> highOscillatorOption;
			Option<int> configurationVersionOption;
			// This block reads clockOption.Value from the oscillator clock option, so it relies on that
			// option having been found above.
			if (this.BinFile.TryGetOption<OscillatorType>(OptionItem.HighOscillatorFrequency, out highOscillatorOption) && this.BinFile.TryGetOption<int>(OptionItem.Configuration_Version, out configurationVersionOption) && configurationVersionOption.Value <= 6 && new OscillatorType[]
			{
				OscillatorType.E_XT,
				OscillatorType.E_HXT
			}.Any((OscillatorType type) => type == highOscillatorOption.Value))
			{
				// The two-bit code goes into bit 3 of byte 357 (its bit 0) and bit 3 of byte 365
				// (its bit 1). For example, M24 gives 2, so bit 3 of 357 is cleared and bit 3 of
				// 365 is set. An unlisted clock uses the M32 code.
				Dictionary<OscillatorClockType, byte> externalClockCodeTable = new Dictionary<OscillatorClockType, byte>();
				externalClockCodeTable.Add(OscillatorClockType.M32, 3);
				externalClockCodeTable.Add(OscillatorClockType.M24, 2);
				externalClockCodeTable.Add(OscillatorClockType.M16, 1);
				externalClockCodeTable.Add(OscillatorClockType.M12, 0);
				Dictionary<OscillatorClockType, byte> externalClockCodes = externalClockCodeTable;
				byte externalClockCode = externalClockCodes[externalClockCodes.ContainsKey(clockOption.Value) ? clockOption.Value : OscillatorClockType.M32];
				programCode[357] = (byte)((int)programCode[357] & 247);
				programCode[357] = (byte)((int)programCode[357] | (int)((externalClockCode & 1) << 3));
				programCode[365] = (byte)((int)programCode[365] & 247);
				programCode[365] = (byte)((int)programCode[365] | (int)((externalClockCode & 2) << 2));
			}
			// Fixed values for bytes 375 to 379; 377, 378 and 379 keep their upper bits and only
			// their low bits are replaced.
			programCode[375] = byte.MaxValue;
			programCode[376] = 85;
			programCode[377] = (byte)((int)(programCode[377] & 128) | 34);
			programCode[378] = (byte)((int)(programCode[378] & 248) | 3);
			programCode[379] = (byte)((int)(programCode[379] & 240) | 2);
			if (this.BinFile.Chip.OtpPN == OtpId.A00001C1B1869)
			{
				Option<string> toolNameOption;
				if (this.BinFile.TryGetOption<string>(OptionItem.ToolName, out toolNameOption))
				{
					ProductVersion productVersion = ParseFactory.ParseVersionString(toolNameOption.Value, null);
					ToolId toolId = ParseFactory.ParseToolNameToolId(toolNameOption.Value);
					if (productVersion != null)
					{
						Dictionary<ToolId, Quaneno.Core.Version> patchedToolVersions = new Dictionary<ToolId, Quaneno.Core.Version>();
						patchedToolVersions.Add(ToolId.NyPlanEF, new Quaneno.Core.Version(1, 0, 0, 0));
						patchedToolVersions.Add(ToolId.NyPlanG2, new Quaneno.Core.Version(2, 70, 0, 0));
						// Applies when the tool is NyPlanEF up to version 1.0 or NyPlanG2 up to
						// 2.70, compared by major and minor only; a version string that does not
						// parse skips the patch.
						if (patchedToolVersions.Any((KeyValuePair<ToolId, Quaneno.Core.Version> tool) => toolId == tool.Key && !(productVersion.CompareTo(tool.Value.Major, tool.Value.Minor) > 0)))
						{
							programCode[364] = 0;
							programCode[365] = (byte)((int)programCode[365] & 191);
							programCode[366] = (byte)((int)programCode[366] & 254);
							programCode[367] = (byte)((int)programCode[367] & 223);
							// Byte 358 keeps its top two bits, its low six become 3, and then 24
							// is ORed in, leaving 27 in the low bits.
							programCode[358] = (byte)((int)(programCode[358] & 192) | 3);
							programCode[358] = (byte)((int)programCode[358] | 24);
						}
					}
				}
			}
			if (new OtpId[]
			{
				OtpId.A000010C1913
			}.Any((OtpId id) => id == this.BinFile.Chip.OtpPN))
			{
				programCode[356] &= 223;
			}
			if (new OtpId[]
			{
				OtpId.A00001C1S1868,
				OtpId.A00001G1S1911
			}.Any((OtpId id) => id == this.BinFile.Chip.OtpPN))
			{
				programCode[356] &= 223;
				programCode[368] = (byte)((int)programCode[368] & 243);
				programCode[372] = (byte)((int)programCode[372] & 127);
			}
			Otp otp = OtpManager.GetBody(this.BinFile.Chip.OtpPN);
			// Bit 6 of bytes 356 and 357 is cleared for A00001C1A1867 itself or for an MCP part
			// grouped with A00001C2B1867.
			if (this.BinFile.Chip.OtpPN == OtpId.A00001C1A1867 || NX1EvModify.IsGroup(otp, OtpId.A00001C2B1867))
			{
				programCode[356] = (byte)((int)programCode[356] & 191);
				programCode[357] = (byte)((int)programCode[357] & 191);
			}
			if (new OtpId[]
			{
				OtpId.A00001C1S1868,
				OtpId.A00001G1S1911,
				OtpId.A000010C1913
			}.Any((OtpId id) => id == this.BinFile.Chip.OtpPN) || otp.IsMCP)
			{
				programCode[373] = (byte)((int)programCode[373] & 251);
			}
			// For the A00001E1B1976 group on revisions above 0, bit 4 of byte 357 moves to bit 7
			// of byte 359 and is then forced on in 357. Byte 359 must be written first, because it
			// reads the old bit.
			if (new List<OtpId>(OtpManager.GetRealSameGroup(OtpId.A00001E1B1976)).Any((OtpId localOtp) => localOtp == otp.Id) && this.Revision > 0)
			{
				programCode[359] = (byte)((int)programCode[359] & 127);
				programCode[359] = (byte)((int)programCode[359] | ((int)(programCode[357] & 16) << 3));
				programCode[357] = (byte)((int)(programCode[357] & 239) | 16);
			}
			return new ByteBuffer(programCode);
		}

		/// <summary>
		/// Reads up to length bytes at offset, clamped to what remains in the stream, so an offset
		/// at or past the end gives an empty array and an oversized length gives a shorter one.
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
		/// True only for MCP parts whose id is the given id or whose real same group contains it.
		/// </summary>
		private static bool IsGroup(Otp otp, OtpId id)
		{
			return otp.IsMCP && (otp.Id == id || new List<OtpId>(OtpManager.GetRealSameGroup(otp.Id)).Any((OtpId localOtp) => localOtp == id));
		}

		/// <summary>
		/// Sets byte 370 from the clock. Each clock maps to two voltage codes, and the second is
		/// used only when the mask ROM supports LVR_V20AsV32_; with the revision-0 table, M32 gives
		/// 254 or 111. A known LVR option found in the table then overrides the clock value.
		/// </summary>
		private void SetLVR(byte[] outBuffer, IMaskRom rom, OscillatorClockType osc, IDictionary<VoltageType, byte> lvrTable)
		{
			Dictionary<OscillatorClockType, Tuple<byte, byte>> clockLvrCodes = new Dictionary<OscillatorClockType, Tuple<byte, byte>>();
			clockLvrCodes.Add(OscillatorClockType.M32, Tuple.Create<byte, byte>(lvrTable[VoltageType.V27], lvrTable[VoltageType.V28]));
			clockLvrCodes.Add(OscillatorClockType.M24, Tuple.Create<byte, byte>(lvrTable[VoltageType.V24], lvrTable[VoltageType.V24]));
			clockLvrCodes.Add(OscillatorClockType.M16, Tuple.Create<byte, byte>(lvrTable[VoltageType.V20], lvrTable[VoltageType.V20]));
			clockLvrCodes.Add(OscillatorClockType.M12, Tuple.Create<byte, byte>(lvrTable[VoltageType.V18], lvrTable[VoltageType.V18]));
			if (clockLvrCodes.ContainsKey(osc))
			{
				outBuffer[370] = (rom == null || !rom.Supports(HardwareFunction.LVR_V20AsV32_)) ? clockLvrCodes[osc].Item1 : clockLvrCodes[osc].Item2;
			}
			Option<VoltageType> lvrOption;
			if (this.BinFile.TryGetOption<VoltageType>(OptionItem.LVR, out lvrOption) && lvrOption.Value != VoltageType.UNKNOWN && lvrTable.ContainsKey(lvrOption.Value))
			{
				outBuffer[370] = lvrTable[lvrOption.Value];
			}
		}

		/// <summary>
		/// Extracts the SPI data section from the SPI bin file embedded in the raw data, which must
		/// parse as an NX-series VG4202-family file carrying the header marker; anything else gives
		/// an empty buffer with offset 0. The result carries the section's stored offset, or the
		/// requested offset when its user-defined sections are moved there.
		/// </summary>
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
								uint spiSize = binaryReader.ReadUInt32();
								uint spiOffset = binaryReader.ReadUInt32();
								binaryReader.BaseStream.Position = 1L;
								// Bit 2 of byte 1 enables moving the user-defined sections.
								bool adjustUserDefinedSection = ((int)binaryReader.ReadByte() & 4) != 0;
								if (spiOffset != 0U)
								{
									byte[] spiBlock = NX1EvModify.ReadBlock(binaryReader, spiSize, spiOffset);
									if (spiBlock.Length > 32)
									{
										// The section table address is the 32-bit value at bytes
										// 10 to 13 of the block. A disabled flag, a zero or
										// out-of-range address, or a zero section count returns
										// the block unchanged.
										uint sectionTableAddress = BitConverter.ToUInt32(spiBlock, 10);
										if (!adjustUserDefinedSection || sectionTableAddress == 0U || sectionTableAddress > (uint)(spiBlock.Length - 2))
										{
											return new NX1EvOptionBuffer(spiBlock, (int)spiOffset);
										}
										ushort sectionCount = BitConverter.ToUInt16(spiBlock, (int)sectionTableAddress);
										if (sectionCount == 0)
										{
											return new NX1EvOptionBuffer(spiBlock, (int)spiOffset);
										}
										return new NX1EvOptionBuffer(NX1SPIFunction.AdjustmentUserDefinedSection(spiBlock, offset, sectionTableAddress, sectionCount), offset);
									}
									return new NX1EvOptionBuffer(spiBlock, (int)spiOffset);
								}
							}
						}
					}
				}
			}
			return new NX1EvOptionBuffer(0L, 0);
		}

		/// <summary>
		/// Returns the XIP block of the embedded SPI bin file, under the same format checks as
		/// GetSpiData, using the size and offset at 1008 and 1012; a zero size or offset gives an
		/// empty buffer.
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
								uint xipSize = binaryReader.ReadUInt32();
								uint xipOffset = binaryReader.ReadUInt32();
								if (xipSize != 0U && xipOffset != 0U)
								{
									return new ByteBuffer(NX1EvModify.ReadBlock(binaryReader, xipSize, xipOffset));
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
