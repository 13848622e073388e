/*
 * Reads a binary image whose tail holds tagged chunks with big-endian lengths, and turns it into
 * signal sections, sentence step tables, pin ranges, a rebuilt OTP image and a set of view
 * options. The constructor runs everything in a fixed order. It copies the EV data from the start
 * of the stream, rewrites the chunk area into a little-endian RIFF buffer, and parses that buffer
 * into BInf, BSec, BPin and BStp objects; later steps read the properties that earlier steps
 * filled. Steps are linked to sections through the 8-byte step entries that start at offset 512,
 * and ReadOtpData rebuilds that table with new addresses. Subclasses supply the concrete step type
 * and the section and sentence limits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// Subclasses provide GetStep, MaxSignalSectionCount and MaxSentenceCount. Everything else is
	/// built once in the constructor and exposed through properties with private setters.
	/// </summary>
	internal abstract class absNY1PastBinFileReader : PastBaseBinFileReader, IRiffBinFile, IQLightBinFile
	{
		/// <summary>
		/// Each member's Description text is the chunk identifier that AnalysisChunk compares
		/// against.
		/// </summary>
		protected enum ChunkType
		{
			[Description("BInf")]
			BInf,
			[Description("BSec")]
			BSec,
			[Description("BPin")]
			BPin,
			[Description("BStp")]
			BStp,
		}

		/// <summary>
		/// Opens the file and chains to the stream constructor with no limit, checksum or size
		/// information.
		/// </summary>
		protected absNY1PastBinFileReader(string fileName) : this(File.OpenRead(fileName))
		{
		}

		/// <summary>
		/// Parsed chunks keyed by type. BInf and BSec hold one entry each; BPin and BStp hold one
		/// entry per chunk, in file order.
		/// </summary>
		protected Dictionary<ChunkType, List<IRiffFormatSerializable>> ChunkInfo
		{
			get; private set;
		}

		/// <summary>
		/// Throws KeyNotFoundException if the file had no BInf chunk, so every member that reads
		/// the client, voltage or dimming flag depends on one being present.
		/// </summary>
		private BInfChunk GetBInfChunk
		{
			get
			{
				return (BInfChunk)this.ChunkInfo[ChunkType.BInf][0];
			}
		}

		/// <summary>
		/// Null when BinFile does not implement IQLightBinFile. SpecialOptionSetting reads all pin
		/// and sentence tables through this property.
		/// </summary>
		private IQLightBinFile NorriTecBinFile
		{
			get
			{
				return BinFile as IQLightBinFile;
			}
		}

		public ProductVersion ProductVersion
		{
			get
			{
				return GetBInfChunk.ProductVersion;
			}
		}

		/// <summary>
		/// Holds the client name, product version, supply voltage and dimming flag, parsed from the
		/// key/value records of the BInf chunk.
		/// </summary>
		internal class BInfChunk : IRiffFormatSerializable
		{
			internal string Client { get; }

			internal ProductVersion ProductVersion
			{
				get;
			}

			internal VoltageType Voltage
			{
				get;
			}

			internal bool LightDimming
			{
				get;
			}

			private readonly FormatException ErrorMessageException = new FormatException("not a BInf chunk format.");

			internal BInfChunk(BinaryReader reader, RiffChunk infoChunk)
			{
				try
				{
					// The chunk parsers share one reader, so each saves the position here and
					// restores it at the end, leaving the caller's position unchanged.
					var oldPosition = reader.BaseStream.Position;

					reader.BaseStream.Position = infoChunk.StreamPosition;

					// Bytes collect into keys until their little-endian value matches a known tag,
					// and then that tag's value is read. For example, FF 01 gives 0x01FF, and FF
					// 03 01 gives 0x0103FF once the third byte arrives.
					var keys = new List<byte>();
					while (reader.BaseStream.Position < (infoChunk.StreamPosition + infoChunk.Length))
					{
						keys.Add(reader.ReadByte());

						switch (GetKeyValue(keys))
						{
							case 0x01FF:
								keys.Clear();
								Client = ReadString(reader);
								break;
							case 0x02FF:
								keys.Clear();
								// The version string is parsed with a zeroed ProductVersion passed
								// alongside it.
								this.ProductVersion = ParseFactory.ParseVersionString(ReadString(reader), new ProductVersion("0", "00", "0", "00"));
								break;
							case 0x0103FF:
								keys.Clear();
								// Only 0x02 and 0x03 set Voltage; any other byte leaves it at the
								// enum default.
								switch (reader.ReadByte())
								{
									case 0x02:
										this.Voltage = VoltageType.V30;
										break;

									case 0x03:
										this.Voltage = VoltageType.V45;
										break;
								}

								break;
							case 0x0104FF:
								keys.Clear();
								this.LightDimming = reader.ReadByte() != 0x00;
								break;
						}
					}

					infoChunk.EndChunk = true;
					reader.BaseStream.Position = oldPosition;
				}
				catch
				{
					throw ErrorMessageException;
				}
				finally
				{
					// Enum and bool members box to non-null objects, so only a missing Client or
					// ProductVersion makes this check throw.
					if (new object[] { Client, this.ProductVersion, this.Voltage, this.LightDimming }.Any(obj =>
					{
						return obj == null;
					}))
					{
						throw ErrorMessageException;
					}
				}
			}

			/// <summary>
			/// Copies up to four collected bytes into a zeroed buffer. With fewer bytes the high
			/// bytes stay zero; bytes beyond the fourth are not looked at.
			/// </summary>
			private uint GetKeyValue(List<byte> keys)
			{
				var keysBytes = new byte[] { 0x00, 0x00, 0x00, 0x00 };
				var length = (keys.Count >= keysBytes.Length) ? keysBytes.Length : keys.Count;
				keys.CopyTo(0, keysBytes, 0, length);

				return BitConverter.ToUInt32(keysBytes, 0);
			}

			/// <summary>
			/// A string is a big-endian 32-bit byte count followed by UTF-8 bytes. BinaryReader
			/// reads little-endian, so the bytes are reversed: 00 00 00 05 is read as 0x05000000
			/// and becomes 5.
			/// </summary>
			private static string ReadString(BinaryReader reader)
			{
				var dataLengthBytes = BitConverter.GetBytes(reader.ReadUInt32()).ToList();
				dataLengthBytes.Reverse();
				var dataLength = BitConverter.ToInt32(dataLengthBytes.ToArray(), 0);
				return Encoding.UTF8.GetString(reader.ReadBytes(dataLength));
			}

			/// <summary>
			/// Writes nothing and returns 0.
			/// </summary>
			public long Serialize(RiffFileWriter writer)
			{
				return 0;
			}
		}

		/// <summary>
		/// Collects signal sections, each introduced by a 0xF0 marker byte followed by a big-endian
		/// block length.
		/// </summary>
		internal class BSecChunk : IRiffFormatSerializable
		{
			internal List<NY1SignalSection> Sections { get; }

			private readonly FormatException ErrorMessageException = new FormatException("not a BSec chunk format.");

			internal BSecChunk(BinaryReader reader, RiffChunk infoChunk)
			{
				try
				{
					this.Sections = new List<NY1SignalSection>();

					var oldPosition = reader.BaseStream.Position;

					reader.BaseStream.Position = infoChunk.StreamPosition;
					while (reader.BaseStream.Position < (infoChunk.StreamPosition + infoChunk.Length))
					{
						// Bytes outside a marked block are skipped one at a time until the next
						// 0xF0.
						if (reader.ReadByte() != 0xF0)
						{
							continue;
						}

						// Position is evaluated before GetLength consumes the 4-byte length field,
						// hence the +4. A marker ending at offset 11 with length 20 gives an end
						// offset of 35.
						var length = reader.BaseStream.Position + 4 + GetLength(reader);
						NY1SignalSection Section = new NY1SignalSection();

						var keys = new List<byte>();

						while (reader.BaseStream.Position < length)
						{
							// A single byte such as 0x30 already matches 0x0030, because the
							// missing high byte stays zero. Tag 0x0134 needs 34 followed by 01.
							keys.Add(reader.ReadByte());

							switch (GetKeyValue(keys))
							{
								case 0x0030:
									keys.Clear();
									Section.FileName = ReadString(reader);
									break;
								case 0x0031:
									keys.Clear();
									// Each numeric field skips four bytes before its big-endian
									// value.
									reader.ReadInt32();
									Section.PlayTime = GetLength(reader);
									break;
								case 0x0032:
									keys.Clear();
									reader.ReadInt32();
									Section.StartAddress = GetLength(reader);
									break;
								case 0x0033:
									keys.Clear();
									reader.ReadInt32();
									Section.RomSize = GetLength(reader);
									break;
								case 0x0134:
									keys.Clear();
									Section.SectionType = reader.ReadByte();
									break;
							}
						}

						if (this.Sections == null)
						{
							this.Sections = new List<NY1SignalSection>();
						}

						// A section is added even when none of its tags were found, in which case
						// its fields keep their defaults.
						Sections.Add(Section);
					}

					infoChunk.EndChunk = true;
					reader.BaseStream.Position = oldPosition;
				}
				catch
				{
					throw ErrorMessageException;
				}
				finally
				{
					if (new object[] { this.Sections }.Any(obj =>
					{
						return obj == null;
					}))
					{
						throw ErrorMessageException;
					}
				}
			}

			/// <summary>
			/// Treats the next four bytes as a big-endian int, using the same reversal as the
			/// string length.
			/// </summary>
			private static int GetLength(BinaryReader reader)
			{
				var dataLengthBytes = BitConverter.GetBytes(reader.ReadUInt32()).ToList();
				dataLengthBytes.Reverse();
				return BitConverter.ToInt32(dataLengthBytes.ToArray(), 0);
			}

			/// <summary>
			/// Two-byte version of the key builder; only the first two collected bytes count.
			/// </summary>
			private static ushort GetKeyValue(List<byte> keys)
			{
				var keysBytes = new byte[] { 0x00, 0x00 };
				var length = (keys.Count >= keysBytes.Length) ? keysBytes.Length : keys.Count;
				keys.CopyTo(0, keysBytes, 0, length);

				return BitConverter.ToUInt16(keysBytes, 0);
			}

			private static string ReadString(BinaryReader reader)
			{
				var dataLength = GetLength(reader);
				return Encoding.UTF8.GetString(reader.ReadBytes(dataLength));
			}

			public long Serialize(RiffFileWriter writer)
			{
				return 0;
			}
		}

		/// <summary>
		/// Parses one sentence: a name under tag 0x07FF and a list of steps, each in its own 0xF1
		/// block.
		/// </summary>
		internal class BStpChunk : IRiffFormatSerializable
		{
			internal string SentenceName
			{
				get;
			}

			internal List<NY1BaseStep> Steps
			{
				get;
			}

			private readonly FormatException ErrorMessageException = new FormatException("not a BStp chunk format.");

			/// <summary>
			/// binFileReader supplies, through GetStep, the step object for each block, so the step
			/// type follows the subclass.
			/// </summary>
			internal BStpChunk(BinaryReader reader, RiffChunk infoChunk, absNY1PastBinFileReader binFileReader)
			{
				try
				{
					var keys = new List<byte>();

					var oldPosition = reader.BaseStream.Position;

					reader.BaseStream.Position = infoChunk.StreamPosition;
					while (reader.BaseStream.Position < (infoChunk.StreamPosition + infoChunk.Length))
					{
						keys.Add(reader.ReadByte());

						switch (GetKeyValue(keys))
						{
							case 0x00F1:
								{
									keys.Clear();
									// The end offset is computed as in BSecChunk: the position
									// before the length field, plus 4, plus the length.
									var length = reader.BaseStream.Position + 4 + GetLength(reader);

									var step = binFileReader.GetStep;

									while (reader.BaseStream.Position < length)
									{
										keys.Add(reader.ReadByte());

										switch (GetKeyValue(keys))
										{
											case 0x0030:
												keys.Clear();
												step.SectionName = ReadString(reader);
												break;
											case 0x0031:
												keys.Clear();
												reader.ReadInt32();
												step.PlayTime = GetLength(reader);
												break;
											case 0x01A0:
												keys.Clear();
												step.Sentence = reader.ReadByte();
												break;
											case 0x01A1:
												keys.Clear();
												step.Extension = GetExtension(reader.ReadByte());
												break;
											case 0x00A2:
												keys.Clear();
												// The pin list is comma-separated name_value
												// entries. Each name is matched as an ordinal
												// substring of PinType names, so one entry can set
												// several pin types, and only keys already in
												// OutputSignal are written. An entry with no
												// underscore has no values[1], which fails the
												// chunk.
												foreach (var pin in ReadString(reader).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
												{
													var values = pin.Split('_');

													foreach (var pinType in ((PinType[])Enum.GetValues(typeof(PinType))).Where(pinType => { return (pinType.ToString().IndexOf(values[0], StringComparison.Ordinal) != -1) && (step.OutputSignal.ContainsKey(pinType)); }))
													{
														step.OutputSignal[pinType] = values[1];
													}
												}

												break;
										}
									}

									// Steps stays null until a step block is seen, so a chunk with
									// no step blocks fails the check in finally.
									if (this.Steps == null)
									{
										this.Steps = new List<NY1BaseStep>();
									}

									Steps.Add(step);
								}

								break;
							case 0x07FF:
								keys.Clear();
								this.SentenceName = ReadString(reader);
								break;
						}
					}

					infoChunk.EndChunk = true;
					reader.BaseStream.Position = oldPosition;
				}
				catch
				{
					throw ErrorMessageException;
				}
				finally
				{
					// Both SentenceName and Steps must be found, or the chunk is rejected.
					if (new object[] { this.SentenceName, this.Steps }.Any(obj =>
					{
						return obj == null;
					}))
					{
						throw ErrorMessageException;
					}
				}
			}

			/// <summary>
			/// Maps bytes 0 to 3 onto doubling factors; any other byte falls back to x1.
			/// </summary>
			private static string GetExtension(byte value)
			{
				switch (value)
				{
					case 0x00:
						return "x1";
					case 0x01:
						return "x2";
					case 0x02:
						return "x4";
					case 0x03:
						return "x8";
				}

				return "x1";
			}

			private static int GetLength(BinaryReader reader)
			{
				var dataLengthBytes = BitConverter.GetBytes(reader.ReadUInt32()).ToList();
				dataLengthBytes.Reverse();
				return BitConverter.ToInt32(dataLengthBytes.ToArray(), 0);
			}

			private static ushort GetKeyValue(List<byte> keys)
			{
				var keysBytes = new byte[] { 0x00, 0x00 };
				var length = (keys.Count >= keysBytes.Length) ? keysBytes.Length : keys.Count;
				keys.CopyTo(0, keysBytes, 0, length);

				return BitConverter.ToUInt16(keysBytes, 0);
			}

			private static string ReadString(BinaryReader reader)
			{
				var dataLength = GetLength(reader);
				return Encoding.UTF8.GetString(reader.ReadBytes(dataLength));
			}

			public long Serialize(RiffFileWriter writer)
			{
				return 0;
			}
		}
		/// <summary>
		/// Parses one pin or page record: a name under 0x07FF and a range under 0xC0FF.
		/// </summary>
		internal class BPinChunk : IRiffFormatSerializable
		{
			internal string PinName
			{
				get;
			}

			internal int Range
			{
				get;
			}

			private readonly FormatException ErrorMessageException = new FormatException("not a BPin chunk format.");

			internal BPinChunk(BinaryReader reader, RiffChunk infoChunk)
			{
				try
				{
					var keys = new List<byte>();

					var oldPosition = reader.BaseStream.Position;

					reader.BaseStream.Position = infoChunk.StreamPosition;
					while (reader.BaseStream.Position < (infoChunk.StreamPosition + infoChunk.Length))
					{
						keys.Add(reader.ReadByte());

						switch (GetKeyValue(keys))
						{
							case 0x07FF:
								keys.Clear();
								this.PinName = ReadString(reader);
								break;
							case 0xC0FF:
								keys.Clear();
								// The stored range is the parsed decimal text minus one, so "3"
								// becomes 2. Non-numeric text fails Convert and surfaces as this
								// chunk's FormatException.
								this.Range = Convert.ToInt32(ReadString(reader)) - 1;
								break;
						}
					}

					infoChunk.EndChunk = true;
					reader.BaseStream.Position = oldPosition;
				}
				catch
				{
					throw ErrorMessageException;
				}
				finally
				{
					// Range is an int and never null, so only a missing PinName triggers this
					// check.
					if (new object[] { this.PinName, this.Range }.Any(obj =>
					{
						return obj == null;
					}))
					{
						throw ErrorMessageException;
					}
				}
			}

			private static ushort GetKeyValue(List<byte> keys)
			{
				var keysBytes = new byte[] { 0x00, 0x00 };
				var length = (keys.Count >= keysBytes.Length) ? keysBytes.Length : keys.Count;
				keys.CopyTo(0, keysBytes, 0, length);

				return BitConverter.ToUInt16(keysBytes, 0);
			}

			private static int GetLength(BinaryReader reader)
			{
				var dataLengthBytes = BitConverter.GetBytes(reader.ReadUInt32()).ToList();
				dataLengthBytes.Reverse();
				return BitConverter.ToInt32(dataLengthBytes.ToArray(), 0);
			}

			private static string ReadString(BinaryReader reader)
			{
				var dataLength = GetLength(reader);
				return Encoding.UTF8.GetString(reader.ReadBytes(dataLength));
			}

			public long Serialize(RiffFileWriter writer)
			{
				return 0;
			}
		}

		/// <summary>
		/// The call order is required. ReadEvData feeds the checksum and the OTP rebuild, and the
		/// parsed chunks feed BinFileInfo. SetSection needs BinFileInfo.Chip, SetSentences needs
		/// SignalSections, and ReadOtpData needs both. The option steps read BinFile, which is
		/// built from this reader after the tables are ready.
		/// </summary>
		protected absNY1PastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null) : base(inStream)
		{
			var oldPosition = BinaryReader.BaseStream.Position;

			// information optionally carries a limit, an expected checksum and a file size. Each
			// missing part keeps its default, and the checksum defaults to uint.MaxValue.
			this.LimitInfo = information?.Item1;
			this.FileSize = information?.Item3 ?? FileSize;

			ReadEvData();
			this.ChunkInfo = AnalysisChunk(ReadChunk());

			ReadBinFileInfo();
			ReadQuanenoInfo();

			SetSection();
			SetSentences();

			SetRange();
			ReadOtpData();
			this.BinFile = new NY1ViewBinFile(this);

			AnalysisOption(EvData);
			AnalysisPinsOption(EvData);
			PinsCountFilter();
			SpecialOptionSetting();

			SetFrequencyOption();
			SetVddVoltageOption();

			// Puts the reader back where the base constructor left it before the checksum step
			// runs.
			BinaryReader.BaseStream.Position = oldPosition;
			ReadFileChecksum(information?.Item2 ?? uint.MaxValue);
		}

		/// <summary>
		/// Copies ranges onto view pins and adds the POP, trim, dimming and ROM options, then fills
		/// NorriTecBinFileInfo. It depends on OtpData and the sentence tables already being built.
		/// </summary>
		protected virtual void SpecialOptionSetting()
		{
			// Ranges are applied only to pins the view still contains, because PinsCountFilter has
			// already removed the rest.
			foreach (var pin_Sentence in this.NorriTecBinFile.Pin_Sentence.Where(pin_Sentence => { return this.BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key); }))
			{
				((Pin)BaseViewBinFile.Pins[pin_Sentence.Key]).SetRange(pin_Sentence.Value, SentencesModeType.First);
			}

			foreach (var pin_Sentence in this.NorriTecBinFile.Pin_Sentence_2nd.Where(pin_Sentence => { return this.BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key); }))
			{
				((Pin)BaseViewBinFile.Pins[pin_Sentence.Key]).SetRange(pin_Sentence.Value, SentencesModeType.Second);
			}

			foreach (var range in (from range in this.NorriTecBinFile.Range
								   where range.Key == StepTableType.OKY1
								   where BaseViewBinFile.Pins.ContainsKey(PinType.OKY1)
								   select range))
			{
				// The first-page OKY1 range becomes -1 when the pin is an output and the noise
				// trigger option is disabled; otherwise the parsed range is used.
				bool needNoise = false;
				var pin = (Pin)BaseViewBinFile.Pins[PinType.OKY1];
				if (pin.TryGetOption(OptionItem.PinIOMode, out Option<PinIoModeType> pinIoMode) && BaseViewBinFile.TryGetOption(OptionItem.NoiseTrigger, out Option<SwitchType> noiseTrigger) && pinIoMode.Value == PinIoModeType.Output && noiseTrigger.Value == SwitchType.Disabled)
				{
					needNoise = true;
				}
				pin.SetRange(needNoise ? (-1) : range.Value, SentencesModeType.First);
			}

			foreach (var range in (from range in this.NorriTecBinFile.Range_2nd
								   where range.Key == StepTableType.OKY1
								   where BaseViewBinFile.Pins.ContainsKey(PinType.OKY1)
								   select range))
			{
				((Pin)BaseViewBinFile.Pins[PinType.OKY1]).SetRange(range.Value, SentencesModeType.Second);
			}

			this.BaseViewBinFile.Option.Add(OptionItem.POP_Sentence, ((NYRange)this.NorriTecBinFile.POP_Sentence).Range, ((NYRange)this.NorriTecBinFile.POP_Sentence).Range);
			// The switch option is 1 when no step table type was assigned, meaning it equals the
			// enum default, and 0 otherwise.
			this.BaseViewBinFile.Option.Add(OptionItem.POP_Sentence_Switch, ((NYRange)this.NorriTecBinFile.POP_Sentence).StepTableType, (((NYRange)this.NorriTecBinFile.POP_Sentence).StepTableType == default(StepTableType)) ? 1 : 0);
			this.BaseViewBinFile.Option.Add(OptionItem.POP_Sentence_2nd, ((NYRange)this.NorriTecBinFile.POP_Sentence_2nd).Range, ((NYRange)this.NorriTecBinFile.POP_Sentence_2nd).Range);
			this.BaseViewBinFile.Option.Add(OptionItem.POP_Sentence_2nd_Switch, ((NYRange)this.NorriTecBinFile.POP_Sentence_2nd).StepTableType, (((NYRange)this.NorriTecBinFile.POP_Sentence_2nd).StepTableType == default(StepTableType)) ? 1 : 0);

			// The trim, LVR level and output current registers are added only for non-mask chips.
			// Each one maps raw register values to enum members and is given EvData.
			if (this.Chip.IsMaskChip == false)
			{
				BaseRegister register = new Register<CurrentTrimType>(CurrentTrimType.Zero, new Dictionary<int, CurrentTrimType>()
				{
					{ 0,CurrentTrimType.Minus39},
					{ 1,CurrentTrimType.Minus34},
					{ 2,CurrentTrimType.Minus29},
					{ 3,CurrentTrimType.Minus23},
					{ 4,CurrentTrimType.Minus18},
					{ 5,CurrentTrimType.Minus12},
					{ 6,CurrentTrimType.Minus6},
					{ 7,CurrentTrimType.Zero},
					{ 8,CurrentTrimType.Positive5},
					{ 9,CurrentTrimType.Positive11},
					{ 10,CurrentTrimType.Positive16},
					{ 11,CurrentTrimType.Positive23},
					{ 12,CurrentTrimType.Positive29},
					{ 13,CurrentTrimType.Positive35},
					{ 14,CurrentTrimType.Positive42},
					{ 15,CurrentTrimType.Positive49},
				}, 0x11B, 1, 4);
				this.BaseViewBinFile.Option.Add(OptionItem.CurrentTrim, register, EvData, ChipSeries);

				register = new Register<VoltageType>(VoltageType.V165, new Dictionary<int, VoltageType>()
				{
					{ 7,VoltageType.V165},
					{ 255,VoltageType.V17},
					{ 19,VoltageType.V18},
					{ 51,VoltageType.V188} ,
				}, 0x11E, 0, 8);
				this.BaseViewBinFile.Option.Add(OptionItem.LvrLevel, register, EvData, ChipSeries);

				register = new Register<CurrentType>(CurrentType.A20000, new Dictionary<int, CurrentType>()
				{
					{ 0,CurrentType.A20000 },
					{ 1,CurrentType.A30000 },
				}, 0x11C, 0, 8);
				this.BaseViewBinFile.Option.Add(OptionItem.OutputCurrent, register, EvData, ChipSeries);
			}

			if (GetBInfChunk.LightDimming == true)
			{
				this.BaseViewBinFile.Option.Add(OptionItem.LightDimming, SwitchType.Enabled, 1);
			}
			else
			{
				this.BaseViewBinFile.Option.Add(OptionItem.LightDimming, SwitchType.Disabled, 0);
			}

			// maxRom is the OTP image minus the 512-byte header area and 8 bytes per step. For
			// example, 4096 bytes with 10 steps gives 4096 - 512 - 80 = 3504.
			var usedRomBeforeSet = SignalSections.Sum(section => { return section.RomSize; });
			long maxRom = OtpData.Length - 512;

			var stepSum = (new Dictionary<StepTableType, List<IStep>>[] { this.NorriTecBinFile.Sentences, this.NorriTecBinFile.Sentences_2nd }.SelectMany(sentences => { return sentences; }).Sum(sentence => sentence.Value.Count));
			maxRom -= stepSum * 8;

			// Non-mask chips report a fixed limit of 1984 sections and maxRom as the used ROM.
			// Mask chips report the summed section sizes as used and maxRom as recommended.
			if (this.Chip.IsMaskChip == false)
			{
				this.BaseViewBinFile.Option.Add(OptionItem.MaxSignalSectionCount, 1984, 1984);
				this.BaseViewBinFile.Option.Add(OptionItem.UsedRom, maxRom, maxRom);
			}
			else
			{
				this.BaseViewBinFile.Option.Add(OptionItem.MaxSignalSectionCount, MaxSignalSectionCount, MaxSignalSectionCount);
				this.BaseViewBinFile.Option.Add(OptionItem.UsedRom, usedRomBeforeSet, usedRomBeforeSet);
				this.BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, maxRom, maxRom);
			}

			this.BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, MaxSentenceCount, MaxSentenceCount);
			// UsedRom and RecommendedUsedRom take the two ROM figures in an order that depends on
			// the chip kind, matching the options above.
			this.NorriTecBinFileInfo = new NY1BinFileBaseInfo
			{
				UsedRom = this.Chip.IsMaskChip ? usedRomBeforeSet : maxRom,
				RecommendedUsedRom = this.Chip.IsMaskChip ? maxRom : usedRomBeforeSet,
				Voltage = GetBInfChunk.Voltage,
			};
		}

		/// <summary>
		/// Builds OtpData in three parts: the header area copied from EvData, then one copy of each
		/// distinct audio section used by type-0 steps, each padded with 0xFF to a multiple of 8.
		/// It then patches each type-0 step entry with the section's new address.
		/// </summary>
		private void ReadOtpData()
		{
			int stepCount = this.Sentences.Sum(sentence => sentence.Value.Count);
			stepCount += Sentences_2nd.Sum(sentence => sentence.Value.Count);
			// With 3 steps, the header area is 512 + 24 = 536 bytes, and this many bytes of EvData
			// must exist.
			int offset = 512 + 8 * stepCount;

			if (offset > this.EvData.Length)
			{
				throw new FormatException("step table exceeds EV data.");
			}

			List<byte> myData = new List<byte>();

			for (int i = 0; i < offset; i++)
			{
				myData.Add(this.EvData[i]);
			}
			var dataSteps = new List<IStep>();

			var steps = new List<IStep>();
			foreach (var sentence in this.Sentences)
			{
				steps.AddRange(sentence.Value);
			}
			foreach (var sentence in this.Sentences_2nd)
			{
				steps.AddRange(sentence.Value);
			}
			// Keeps the first step for each section name whose matching section has type 0. A step
			// with no matching section also counts as type 0, because FirstOrDefault yields 0.
			foreach (var step in (from tmpItem in (from item in
													   (from step in steps.Cast<NY1BaseStep>()
														select new
														{
															step,
															sectionType = (from section in this.SignalSections
																		   where section.FileName == step.SectionName
																		   select section.SectionType).FirstOrDefault()
														})
												   where item.sectionType == 0
												   select new
												   {
													   item,
													   exist = dataSteps.Cast<NY1BaseStep>().Any(dataStep => { return dataStep.SectionName == item.step.SectionName; })
												   })
								  where !tmpItem.exist
								  select tmpItem.item.step))
			{
				dataSteps.Add(step);
			}

			List<QuanenoRiffSourceAudio> stepDatas = new List<QuanenoRiffSourceAudio>();
			foreach (NY1BaseStep dataStep in dataSteps.Cast<NY1BaseStep>())
			{
				foreach (var signalSection in this.SignalSections.Where(signalSection => { return signalSection.FileName == dataStep.SectionName; }))
				{
					// StartAddress must be non-negative, and the last copied byte must fall inside
					// EvData.
					if (signalSection.StartAddress < 0 || (signalSection.RomSize > 1 && ((long)signalSection.StartAddress + signalSection.RomSize - 1) > this.EvData.Length))
					{
						throw new FormatException("section exceeds EV data.");
					}

					List<byte> adpcm = new List<byte>();
					// RomSize - 1 bytes are copied, so a RomSize of 0 or 1 yields empty audio.
					for (int i = 0; i < (signalSection.RomSize - 1); i++)
					{
						adpcm.Add(this.EvData[signalSection.StartAddress + i]);
					}
					stepDatas.Add(new QuanenoRiffSourceAudio(signalSection.FileName, adpcm.ToArray()));
					// Only the first section with this name is used.
					break;
				}
			}
			var newTableRomSteps = new List<NY1SignalSection>();
			int start = offset;

			foreach (QuanenoRiffSourceAudio stepData in stepDatas)
			{
				NY1SignalSection currentTableRomStep = new NY1SignalSection
				{
					StartAddress = start
				};
				myData.AddRange(stepData.Bytes.ToList());
				int paddingCount = 0;
				// For example, 13 bytes get 3 padding bytes to reach 16, and the next section
				// starts 16 bytes later.
				if ((stepData.Bytes.Length % 8) != 0)
				{
					paddingCount = (8 - (stepData.Bytes.Length % 8));
					for (int i = 0; i < paddingCount; i++)
					{
						myData.Add(0xFF);
					}
				}
				currentTableRomStep.JumpRomSize = stepData.Bytes.Length + paddingCount;

				start += (int)currentTableRomStep.JumpRomSize;

				newTableRomSteps.Add(currentTableRomStep);
			}

			this.OtpData = new byte[myData.Count];

			for (int i = 0; i < myData.Count; i++)
			{
				this.OtpData[i] = myData[i];
			}

			// Step entries are 8 bytes each from offset 512, in the same order stepCount was
			// counted: first-page sentences, then second-page sentences.
			int index = 512;

			foreach (NY1BaseStep step in steps.Cast<NY1BaseStep>())
			{
				if (step.SectionType == 0)
				{
					var sectionName = step.SectionName;
					// The entry value is (new start >> 3 << 1) OR the size divided by 2^17,
					// truncated. Start 600 and size 16 give 150 | 0 = 150, written as bytes 96 00
					// into entry bytes 2 and 3. A name with no copied audio gives 0.
					byte[] resultBytes = BitConverter.GetBytes((from section in (from sectionIndex in from stepData in stepDatas
																								  where stepData.Filename == sectionName
																								  select stepDatas.IndexOf(stepData)
																				 select new { index = sectionIndex, length = (int)(newTableRomSteps[sectionIndex].JumpRomSize / Math.Pow(2, 17)) })
																select ((int)newTableRomSteps[section.index].StartAddress >> 3 << 1) | section.length).FirstOrDefault());
					if (resultBytes.Length == 4)
					{
						this.OtpData[index + 2] = resultBytes[0];
						this.OtpData[index + 3] = resultBytes[1];
					}
				}

				// index advances for every step, including steps that are not type 0, so it stays
				// aligned with the entries.
				index += 8;
			}
		}

		protected void SetFrequencyOption()
		{
			// The stored value is the frequency times ten, 81920 for the fixed 8192.
			this.BaseViewBinFile.Option.Add(OptionItem.Frequency, Frequency, (long)(Frequency * 10));
		}

		protected void SetVddVoltageOption()
		{
			// The stored value is 1 for V45 and 0 for any other voltage.
			this.BaseViewBinFile.Option.Add(OptionItem.Voltage, GetBInfChunk.Voltage, (GetBInfChunk.Voltage == VoltageType.V45 ? 1 : 0));
		}

		/// <summary>
		/// Returns the step object that BStpChunk fills for each step block.
		/// </summary>
		protected abstract NY1BaseStep GetStep { get; }

		protected abstract int MaxSignalSectionCount { get; }

		protected abstract int MaxSentenceCount { get; }

		protected double Frequency
		{
			get
			{
				return 8192;
			}
		}

		public BinFileLimitInfo LimitInfo
		{
			get; private set;
		}

		public QuanenoRiffFileInfo QuanenoInfo
		{
			get; private set;
		}

		public BinFileInfo BinFileInfo
		{
			get; private set;
		}

		/// <summary>
		/// Copies everything after InformationBlockShift + 26 and rewrites each chunk's big-endian
		/// length as little-endian so the RIFF reader can walk the chunks. Every chunk parser seeks
		/// within the returned reader.
		/// </summary>
		private Tuple<BinaryReader, IEnumerable<RiffChunk>> ReadChunk()
		{
			BinaryReader.BaseStream.Position = InformationBlockShift + 26;

			var riffChunkBytes = BinaryReader.ReadBytes((int)(BinaryReader.BaseStream.Length - (InformationBlockShift + 26))).ToList();

			var stream = new MemoryStream(riffChunkBytes.ToArray());
			var tempReader = new BinaryReader(stream);
			while (tempReader.BaseStream.Position < tempReader.BaseStream.Length)
			{
				// Stops when fewer than 8 bytes remain, which is too few for an identifier and a
				// length.
				if ((tempReader.BaseStream.Length - stream.Position) < 8)
				{
					break;
				}

				tempReader.ReadInt32();

				var chunkLengthBytes = BitConverter.GetBytes(tempReader.ReadInt32()).ToList();

				chunkLengthBytes.Reverse();

				var chunkLength = BitConverter.ToInt32(chunkLengthBytes.ToArray(), 0);

				// Four bytes are swapped for four, so list offsets stay equal to stream offsets
				// for later chunks.
				riffChunkBytes.RemoveRange((int)tempReader.BaseStream.Position - 4, 4);
				riffChunkBytes.InsertRange((int)tempReader.BaseStream.Position - 4, chunkLengthBytes);

				// Skips the payload to reach the next chunk header, with no padding byte in
				// between.
				tempReader.BaseStream.Position += chunkLength;
			}

			riffChunkBytes.InsertRange(0, Encoding.ASCII.GetBytes("MIVIRIA"));
			// The size written here covers "MIVIRIA" and all the chunks, because it is computed
			// before "RIFF" and the size field itself are added.
			riffChunkBytes.InsertRange(0, BitConverter.GetBytes(riffChunkBytes.Count));
			riffChunkBytes.InsertRange(0, Encoding.ASCII.GetBytes("RIFF"));

			stream = new MemoryStream(riffChunkBytes.ToArray());
			tempReader = new BinaryReader(stream);

			tempReader.BaseStream.Position = 0;
			// Headers are parsed from the rebuilt buffer, so each chunk's StreamPosition refers to
			// this buffer, not to the original file.
			var header = Quaneno.Core.RiffFileManager.ReadHeader(tempReader.BaseStream);

			return Tuple.Create(tempReader, (IEnumerable<RiffChunk>)header.Chunks);
		}

		/// <summary>
		/// Matches each chunk identifier against the Description of each ChunkType and parses the
		/// chunk; unknown identifiers are ignored.
		/// </summary>
		private Dictionary<ChunkType, List<IRiffFormatSerializable>> AnalysisChunk(Tuple<BinaryReader, IEnumerable<RiffChunk>> chunks)
		{
			var result = new Dictionary<ChunkType, List<IRiffFormatSerializable>>();

			foreach (var chunk in chunks.Item2)
			{
				foreach (ChunkType chunkType in Enum.GetValues(typeof(ChunkType)))
				{
					if (chunk.IdentifierAsString != chunkType.GetDescription())
					{
						continue;
					}

					switch (chunkType)
					{
						// A second BInf or BSec chunk makes Dictionary.Add throw
						// ArgumentException, while BPin and BStp chunks accumulate in file order.
						case ChunkType.BInf:
							result.Add(chunkType, new List<IRiffFormatSerializable>()
							{
								new BInfChunk(chunks.Item1,chunk),
							});
							break;
						case ChunkType.BSec:
							result.Add(chunkType, new List<IRiffFormatSerializable>()
							{
								new BSecChunk(chunks.Item1,chunk),
							});
							break;
						case ChunkType.BPin:
							if (!result.ContainsKey(chunkType))
							{
								result.Add(chunkType, new List<IRiffFormatSerializable>());
							}

							result[chunkType].Add(new BPinChunk(chunks.Item1, chunk));

							break;
						case ChunkType.BStp:
							if (!result.ContainsKey(chunkType))
							{
								result.Add(chunkType, new List<IRiffFormatSerializable>());
							}

							result[chunkType].Add(new BStpChunk(chunks.Item1, chunk, this));
							break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Reads the EV data length stored at InformationBlockShift + 20 and copies that many bytes
		/// from the start of the stream.
		/// </summary>
		private void ReadEvData()
		{
			var oldPosition = BinaryReader.BaseStream.Position;

			var evDataLength = ReadInt32(InformationBlockShift + 20, 4);
			// The length must lie between 0 and the stream length, or construction fails.
			if (evDataLength < 0 || evDataLength > BinaryReader.BaseStream.Length)
			{
				throw new FormatException("invalid EV data length.");
			}

			EvData = new byte[evDataLength];
			BinaryReader.BaseStream.Position = 0;
			BinaryReader.BaseStream.Read(EvData, 0, EvData.Length);

			BinaryReader.BaseStream.Position = oldPosition;
		}

		protected void ReadQuanenoInfo()
		{
			this.QuanenoInfo = new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.GhemCall));
		}

		private void ReadBinFileInfo()
		{
			var oldPosition = BinaryReader.BaseStream.Position;

			// Sums all EV bytes as a uint, wrapping on overflow. Only the low 24 bits are shown,
			// so bytes 0x10 and 0x20 give "000030".
			var eVChecksum = EvData.Aggregate((uint)0, (sum, evByte) => sum + evByte);

			BinaryReader.BaseStream.Position = oldPosition;

			this.BinFileInfo = new BinFileInfo(ChipName, $"{eVChecksum & 0x00FFFFFF:X6}", ChipSeries, GetBInfChunk.Client);

			// A non-empty FileId in the limit info marks the file as limited.
			if (!string.IsNullOrEmpty(this.LimitInfo?.FileId))
			{
				this.BinFileInfo.Limit = true;
			}
		}

		/// <summary>
		/// Links sections to steps through the step table in the original stream and rounds section
		/// sizes up to the voice alignment.
		/// </summary>
		private void SetSection()
		{
			var oldPosition = BinaryReader.BaseStream.Position;

			// Mask chips take the alignment from their mask body; other chips use 64.
			var voiceAlignment = this.Chip.IsMaskChip ? ((AsicMaskRomBase)MaskRomManager.GetBody(this.BinFileInfo.Chip)).VoiceAlignment : 64;

			this.SignalSections = new List<NY1SignalSection>();
			List<NY1SignalSection> dataSection = this.ChunkInfo[ChunkType.BSec].Cast<BSecChunk>().SelectMany(chunk => { return chunk.Sections; }).ToList();
			for (int i = 0; i < dataSection.Count; i++)
			{
				var section = dataSection[i];
				List<NY1BaseStep> step = this.ChunkInfo[ChunkType.BStp].Cast<BStpChunk>().SelectMany(sentences => { return sentences.Steps; }).ToList();

				for (int j = 0; j < step.Count; j++)
				{
					// Offset 524 + 8j - 10 equals 514 + 8j, which is bytes 2 and 3 of step j's
					// entry at 512 + 8j. Shifted left by 2, that value must equal the section's
					// start address.
					BinaryReader.BaseStream.Position = (524 + 8 * j) - 10;
					if (((BinaryReader.ReadUInt16() << 2) == section.StartAddress) && (section.FileName == step[j].SectionName))
					{
						step[j].SectionIndex = i;

						BinaryReader.BaseStream.Position = 512 + 8 * j; /* OTP_ADDR_BASE*/
						// The low 17 bits of the entry's first four bytes give the jump size.
						section.JumpRomSize = BinaryReader.ReadInt32() & 0x1FFFF;
						// Rounds RomSize up to the alignment: 100 with alignment 64 becomes 128,
						// with a SectionRomCount of 2. Once the size is aligned, later matching
						// steps leave it unchanged.
						if ((section.RomSize % voiceAlignment) != 0)
						{
							section.RomSize = section.RomSize + (voiceAlignment - (section.RomSize % voiceAlignment));
						}

						section.OtpRomSize = section.RomSize;
						section.SectionRomCount = section.RomSize / voiceAlignment;
					}
				}
				this.SignalSections.Add(section);
			}
			BinaryReader.BaseStream.Position = oldPosition;
		}

		private void SetSentences()
		{
			this.Sentences = new Dictionary<StepTableType, List<IStep>>();
			this.Sentences_2nd = new Dictionary<StepTableType, List<IStep>>();

			// Every step table type of the chip series gets an empty list on both pages, even when
			// no chunk fills it.
			foreach (var order in ChipSeriesFactory.StepTableTypes(this.ChipSeries))
			{
				this.Sentences.Add(order, new List<IStep>());
				this.Sentences_2nd.Add(order, new List<IStep>());
			}

			foreach (var sentenceChunk in this.ChunkInfo[ChunkType.BStp].Cast<BStpChunk>())
			{
				// Only the OKY_Page0 and OKY_Page1 sentence names are used; any other name is
				// ignored.
				switch (sentenceChunk.SentenceName)
				{
					case "OKY_Page0":
						this.Sentences[StepTableType.OKY1].AddRange(sentenceChunk.Steps);
						break;
					case "OKY_Page1":
						this.Sentences_2nd[StepTableType.OKY1].AddRange(sentenceChunk.Steps);
						break;
				}
			}

			// The SectionIndex set by SetSection picks the section whose type the step takes, so
			// SetSection must run first.
			foreach (var step in this.Sentences.SelectMany(sentence => sentence.Value.Cast<NY1BaseStep>()))
			{
				step.SectionType = this.SignalSections[step.SectionIndex].SectionType;
			}

			foreach (var step in this.Sentences_2nd.SelectMany(sentence => sentence.Value.Cast<NY1BaseStep>()))
			{
				step.SectionType = this.SignalSections[step.SectionIndex].SectionType;
			}
		}

		/// <summary>
		/// -1 marks a page with no range. Each BPin chunk's name selects which entry its range
		/// overwrites, and a later chunk with the same name overwrites an earlier one.
		/// </summary>
		private void SetRange()
		{
			this.Range = new Dictionary<StepTableType, int>();
			this.Range_2nd = new Dictionary<StepTableType, int>();

			this.Pin_Sentence = new Dictionary<PinType, IRange>();
			this.Pin_Sentence_2nd = new Dictionary<PinType, IRange>();
			this.POP_Sentence = new NYRange();
			this.POP_Sentence_2nd = new NYRange();

			foreach (var order in ChipSeriesFactory.StepTableTypes(this.ChipSeries))
			{
				this.Range.Add(order, -1);
				this.Range_2nd.Add(order, -1);
			}

			foreach (var pinType in ChipSeriesFactory.PinTypes(this.ChipSeries))
			{
				this.Pin_Sentence.Add(pinType, new NYRange());
				this.Pin_Sentence_2nd.Add(pinType, new NYRange());
			}

			foreach (var pinChunk in this.ChunkInfo[ChunkType.BPin].Cast<BPinChunk>())
			{
				switch (pinChunk.PinName)
				{
					case "OKY_Page0":
						this.Range[StepTableType.OKY1] = pinChunk.Range;
						break;
					case "OKY_Page1":
						this.Range_2nd[StepTableType.OKY1] = pinChunk.Range;
						break;
					case "IO1_Page0":
						((NYRange)this.Pin_Sentence[PinType.IO1]).Range = pinChunk.Range;
						break;
					case "IO1_Page1":
						((NYRange)this.Pin_Sentence_2nd[PinType.IO1]).Range = pinChunk.Range;
						break;
					case "IO2_Page0":
						((NYRange)this.Pin_Sentence[PinType.IO2]).Range = pinChunk.Range;
						break;
					case "IO2_Page1":
						((NYRange)this.Pin_Sentence_2nd[PinType.IO2]).Range = pinChunk.Range;
						break;
					case "IO3_Page0":
						((NYRange)this.Pin_Sentence[PinType.IO3]).Range = pinChunk.Range;
						break;
					case "IO3_Page1":
						((NYRange)this.Pin_Sentence_2nd[PinType.IO3]).Range = pinChunk.Range;
						break;
					case "IO4_Page0":
						((NYRange)this.Pin_Sentence[PinType.IO4]).Range = pinChunk.Range;
						break;
					case "IO4_Page1":
						((NYRange)this.Pin_Sentence_2nd[PinType.IO4]).Range = pinChunk.Range;
						break;
					case "IO5_Page0":
						((NYRange)this.Pin_Sentence[PinType.IO5]).Range = pinChunk.Range;
						break;
					case "IO5_Page1":
						((NYRange)this.Pin_Sentence_2nd[PinType.IO5]).Range = pinChunk.Range;
						break;
					case "IO6_Page0":
						((NYRange)this.Pin_Sentence[PinType.IO6]).Range = pinChunk.Range;
						break;
					case "IO6_Page1":
						((NYRange)this.Pin_Sentence_2nd[PinType.IO6]).Range = pinChunk.Range;
						break;
					case "POP_Page0":
						((NYRange)this.POP_Sentence).Range = pinChunk.Range;
						break;
					case "POP_Page1":
						((NYRange)this.POP_Sentence_2nd).Range = pinChunk.Range;
						break;
				}
			}
		}

		/// <summary>
		/// Removes view pins that have no counterpart among the chip's pins.
		/// </summary>
		private void PinsCountFilter()
		{
			var pinKeys = BaseViewBinFile.Pins.Select(pin => { return pin.Key; }).ToList();
			foreach (var pin in this.Pins)
			{
				foreach (var kv in BaseViewBinFile.Pins)
				{
					var temp = kv.Value.GetOption<PinType>(OptionItem.PinType).Text;
					if (pin.PortType == AsicPortType.IO)
					{
						// An IO pin with Feet 3 keeps view pins whose PinType text is "IO3" or
						// "O3"; other port types match on the port name alone.
						if ((temp == $"{pin.PortType}{pin.Feet}") || temp == $"O{pin.Feet}")
						{
							pinKeys.Remove(kv.Key);
						}
					}
					else
					{
						if (temp == $"{pin.PortType}")
						{
							pinKeys.Remove(kv.Key);
						}
					}
				}
			}

			foreach (var key in pinKeys)
			{
				BaseViewBinFile.Pins.Remove(key);
			}
		}

		/// <summary>
		/// Non-mask chips use the pins of the recommended mask for their series; mask chips use
		/// their own mask body.
		/// </summary>
		private IEnumerable<AsicPin> Pins
		{
			get
			{
				if (BinFile.Chip.IsMaskChip == false)
				{
					return ((AsicMaskRomBase)MaskRomManager.GetBody(BinFileManager.RecommendedMask(BinFile.Chip.ChipSeries, 0, false))).Pins;
				}
				else
				{
					return ((AsicMaskRomBase)MaskRomManager.GetBody(this.BinFileInfo.Chip)).Pins;
				}
			}
		}

		public NY1BinFileBaseInfo NorriTecBinFileInfo
		{
			get; private set;
		}

		/// <summary>
		/// Filled by SetSection in BSec order; each step's SectionIndex indexes into this list.
		/// </summary>
		public List<NY1SignalSection> SignalSections
		{
			get; private set;
		}

		/// <summary>
		/// Keyed by every step table type of the chip series, though only OKY1 receives steps.
		/// </summary>
		public Dictionary<StepTableType, List<IStep>> Sentences
		{
			get; private set;
		}

		public Dictionary<StepTableType, List<IStep>> Sentences_2nd
		{
			get; private set;
		}

		/// <summary>
		/// Entries stay -1 unless a matching BPin chunk is found.
		/// </summary>
		public Dictionary<StepTableType, int> Range
		{
			get; private set;
		}

		public Dictionary<StepTableType, int> Range_2nd
		{
			get; private set;
		}

		public Dictionary<PinType, IRange> Pin_Sentence
		{
			get; private set;
		}

		public Dictionary<PinType, IRange> Pin_Sentence_2nd
		{
			get; private set;
		}

		public IRange POP_Sentence
		{
			get; private set;
		}

		public IRange POP_Sentence_2nd
		{
			get; private set;
		}
	}
}
