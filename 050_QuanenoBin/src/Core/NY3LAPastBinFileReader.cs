/*
 * Rebuilds an older-format NY3LA bin file. ReadInformationBlock combines a sequential stream of
 * values with fixed offsets in the EvData image to fill voice sections, steps grouped into
 * sentences, the IO3, IO4 and power-on-play sentence ranges, and ROM usage. SpecialOptionSetting
 * then rewrites legacy output-signal spellings, rejects files too old to load, clears ranges of
 * pins used as outputs or toggle keys, and copies ranges and limits into the view options.
 * GetCheckSum sums image bytes up to a stored length and leaves the stream position unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Bin.Map;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
	internal sealed class NY3LAPastBinFileReader : absNY3PastBinFileReader
	{
		internal NY3LAPastBinFileReader(string fileName) : this(File.OpenRead(fileName)) {}

		internal NY3LAPastBinFileReader(Stream inStream) : base(inStream)
		{

		}

		protected override void ReadInformationBlock()
		{
			// Every step table and pin type of the chip series gets an empty entry first so the
			// lookups below find a key; the code assumes OKY1 is among the step tables and IO3 and
			// IO4 are among the pins.
			Sentences = new Dictionary<StepTableType, List<IStep>>();
			Sentences_2nd = new Dictionary<StepTableType, List<IStep>>();
			Range = new Dictionary<StepTableType, int>();
			foreach (var stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries))
			{
				Sentences.Add(stepTableType, new List<IStep>());
				Range.Add(stepTableType, -1);
			}

			Pin_Sentence = new Dictionary<PinType, IRange>();
			foreach (var pinType in ChipSeriesFactory.PinTypes(ChipSeries))
			{
				Pin_Sentence.Add(pinType, new NYRange());
			}

			// The first stream byte is the section count. Each section has a 0x10-byte record at
			// 0xA00, and its sizes use every other byte: offsets 0, 2 and 4 holding 0x00, 0x10 and
			// 0x02 give RomSize 0x021000.
			var numberOfSection = ReadByte();
			VoiceSections = new List<NY3VoiceSection>();
			for (int i = 0; i < numberOfSection; i++)
			{
				VoiceSections.Add(new NY3VoiceSection());
				VoiceSections[i].RomSize = (uint)(EvData[0xA00 + i * 0x10] | EvData[0xA00 + (i * 0x10) + 0x2] << 8 | EvData[0xA00 + (i * 0x10) + 0x4] << 16);
				VoiceSections[i].MuteLength = (uint)(EvData[0xA00 + i * 0x10 + 0x8] | EvData[0xA00 + (i * 0x10) + 0x0a] << 8 | EvData[0xA00 + (i * 0x10) + 0x0c] << 16);
				VoiceSections[i].SectionRomCount = EvData[0xA00 + (i * 0x10) + 6];
			}

			// The stored step count is one less than the real count. Bit 0 of byte i*8+5 ends a
			// sentence; sentence numbers start at 1 and advance after each ending step, so end
			// flags 0,1,0,1 give sentences 1,1,2,2.
			var numberOfStep = ReadByte() + 1;
			var sentence = 1;
			for (var i = 0; i < numberOfStep; i++)
			{
				Sentences[StepTableType.OKY1].Add(new NY3LAStep());
				((NY3LAStep)Sentences[StepTableType.OKY1][i]).SectionIndex = EvData[0x900 + i];
				((NY3LAStep)Sentences[StepTableType.OKY1][i]).SectionType = (byte)0;
				((NY3LAStep)Sentences[StepTableType.OKY1][i]).Sentence = sentence;
				((NY3LAStep)Sentences[StepTableType.OKY1][i]).IsEnd = ((EvData[i * 0x08 + 0x05] & 0x01) != 0);
				if (((NY3LAStep)Sentences[StepTableType.OKY1][i]).IsEnd)
					sentence++;
			}

			#region Chunk ID : 1
			// From here on, values come off the stream in a fixed order, one per section or step
			// in each region; reordering or skipping any region shifts every later value.
			foreach (var voiceSection in VoiceSections)
				voiceSection.FileName = ReadString();
			#endregion

			#region Chunk Id : 3
			foreach (var voiceSection in VoiceSections)
				voiceSection.SourceLength = ReadUInt32(3);
			#endregion
			#region Chunk Id : 4
			foreach (var voiceSection in VoiceSections)
				voiceSection.SampleRate = (int)ReadUInt32(3);
			#endregion
			#region Chunk Id : 5
			foreach (var voiceSection in VoiceSections)
				voiceSection.Factor = ReadString();
			#endregion
			#region Chunk Id : 6
			foreach (var voiceSection in VoiceSections)
				voiceSection.BaseMute = ReadByte();
			#endregion
			#region Chunk Id : 7
			// Each step gets five trimmed strings, in pin order OKY1, IO1, IO2, IO3, IO4.
			foreach (var step in Sentences[StepTableType.OKY1].Cast<NY3LAStep>())
			{
				step.OutputSignal[PinType.OKY1] = ReadString().Trim();
				step.OutputSignal[PinType.IO1] = ReadString().Trim();
				step.OutputSignal[PinType.IO2] = ReadString().Trim();
				step.OutputSignal[PinType.IO3] = ReadString().Trim();
				step.OutputSignal[PinType.IO4] = ReadString().Trim();
			}
			#endregion
			#region Chunk Id : 8
			// Jump sizes come from bytes i*8+1 to i*8+4, with bit 0 of each low byte cleared, so
			// 0x35, 0x12 gives 0x1234. They are stored on the step's section, so when steps share
			// a section the last one wins, and SectionIndex must name an existing section.
			for (int i = 0; i < Sentences[StepTableType.OKY1].Count; i++)
			{
				VoiceSections[((NY3LAStep)Sentences[StepTableType.OKY1][i]).SectionIndex].TestJumpRomSize = (uint)((EvData[i * 8 + 1] & 0xFE) | (EvData[i * 8 + 2] << 8));
				VoiceSections[((NY3LAStep)Sentences[StepTableType.OKY1][i]).SectionIndex].JumpRomSize = (uint)((EvData[i * 8 + 3] & 0xFE) | (EvData[i * 8 + 4] << 8));
			}
			#endregion
			#region Chunk Id : 9
			var usedRom = ReadUInt32(3);
			var recommendedUsedRom = ReadUInt32(3);

			QSpeechBinFileInfo = new NY3BinFileBaseInfo() { UsedRom = usedRom, RecommendedUsedRom = recommendedUsedRom };
			#endregion
			// Byte 0x80D holds a step index for IO3; the range is that step's sentence made
			// zero-based, so a step in sentence 2 gives 1, and an index at or past the step count
			// gives -1.
			if (Sentences[StepTableType.OKY1].Count > EvData[0x80D])
			{
				// IO3 Range
				((NYRange)Pin_Sentence[PinType.IO3]).Range = ((NY3LAStep)Sentences[StepTableType.OKY1][EvData[0x80D]]).Sentence - 1;
			}
			else
			{
				((NYRange)Pin_Sentence[PinType.IO3]).Range = -1;
			}
			// Same rule for IO4, using byte 0x80E.
			if (Sentences[StepTableType.OKY1].Count > EvData[0x80E])
			{
				// IO4 Range
				((NYRange)Pin_Sentence[PinType.IO4]).Range = ((NY3LAStep)Sentences[StepTableType.OKY1][EvData[0x80E]]).Sentence - 1;
			}
			else
			{
				((NYRange)Pin_Sentence[PinType.IO4]).Range = -1;
			}


			POP_Sentence = new NYRange();
			// Same rule for power-on play, using byte 0x80F.
			if (Sentences[StepTableType.OKY1].Count > EvData[0x80F])
			{
				// POP_Sentence Range
				((NYRange)this.POP_Sentence).Range = ((NY3LAStep)Sentences[StepTableType.OKY1][EvData[0x80F]]).Sentence - 1;
			}
			else
			{
				((NYRange)this.POP_Sentence).Range = -1;
			}
		}

		protected override void SpecialOptionSetting()
		{
			// Files before version 3.70 spelled some output signals without a space; both sentence
			// tables get the spaced form, so "2Hz" becomes "2 Hz".
			if (ProductVersion.CompareTo(3, 70) < 0)
			{
				Dictionary<string, string> collection = new Dictionary<string, string>()
				{
					{"1/2dyn", "1/2 dyn"},
					{"3/4dyn", "3/4 dyn"},
					{"2Hz", "2 Hz"},
					{"4Hz", "4 Hz"},
					{"8Hz", "8 Hz"},
					{"16Hz", "16 Hz"}
				};

				foreach (var itemList in new[] {QSpeechBinFile.Sentences, QSpeechBinFile.Sentences_2nd})
				{
					foreach (var item in itemList)
					{
						foreach (var step in item.Value.OfType<NY3BaseStep>())
						{
							// Replacements are gathered into a new dictionary before any write,
							// because changing OutputSignal while enumerating its Keys would
							// throw.
							foreach (var replacement in step.OutputSignal
								.Keys
								.Where(pinType => collection.ContainsKey(step.OutputSignal[pinType]))
								.ToDictionary(pinType => pinType, pinType => collection[step.OutputSignal[pinType]]))
							{
								step.OutputSignal[replacement.Key] = replacement.Value;
							}
						}
					}
				}
			}

			// As in NY3LABinFileReader, below version 3.10 a low-five-bit value of 0x11 in any
			// byte from 0x2109 to 0x210D rejects the file.
			if (ProductVersion.CompareTo(3, 10) < 0)
			{
				for (int i = 0x2109; i <= 0x210D; i++)
				{
					if ((this.EvData[i] & 0x1f) == 0x11)
					{
						throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
					}
				}
			}
			SetFrequencyOption();

			// An IO3 pin in output mode gets its sentence range cleared to -1.
			if (((Pin)this.BaseViewBinFile.Pins[PinType.IO3]).Option.ContainsKey(OptionItem.PinIOMode) &&
				((Pin)this.BaseViewBinFile.Pins[PinType.IO3]).GetOption<PinIoModeType>(OptionItem.PinIOMode).Value == PinIoModeType.Output)
			{
				((NYRange)Pin_Sentence[PinType.IO3]).Range = -1;
			}

			// When the PWM toggle option has numeric value 0 and IO3 is its key pin, IO3's range
			// is cleared too; both options must exist first.
			if (this.BaseViewBinFile.Option.ContainsKey(OptionItem.PwmToggleOnOff) &&
				this.BaseViewBinFile.Option.ContainsKey(OptionItem.PwmToggleOnOffKey) &&
				(int)this.BaseViewBinFile.GetOption<SwitchType>(OptionItem.PwmToggleOnOff).Value == 0)
			{
				if (this.BaseViewBinFile.GetOption<PinType>(OptionItem.PwmToggleOnOffKey).Value == PinType.IO3)
				{
					((NYRange)Pin_Sentence[PinType.IO3]).Range = -1;
				}
			}

			// IO4 follows the same two rules as IO3.
			if (((Pin)this.BaseViewBinFile.Pins[PinType.IO4]).Option.ContainsKey(OptionItem.PinIOMode) &&
				((Pin)this.BaseViewBinFile.Pins[PinType.IO4]).GetOption<PinIoModeType>(OptionItem.PinIOMode).Value == PinIoModeType.Output)
			{
				((NYRange)Pin_Sentence[PinType.IO4]).Range = -1;
			}

			if (this.BaseViewBinFile.Option.ContainsKey(OptionItem.PwmToggleOnOff) &&
				this.BaseViewBinFile.Option.ContainsKey(OptionItem.PwmToggleOnOffKey) &&
				(int)this.BaseViewBinFile.GetOption<SwitchType>(OptionItem.PwmToggleOnOff).Value == 0)
			{
				if (this.BaseViewBinFile.GetOption<PinType>(OptionItem.PwmToggleOnOffKey).Value == PinType.IO4)
				{
					((NYRange)Pin_Sentence[PinType.IO4]).Range = -1;
				}
			}

			// Disabled power-on play clears the POP range.
			if (this.BaseViewBinFile.Option.ContainsKey(OptionItem.PowerOnPlay) && this.BaseViewBinFile.GetOption<SwitchType>(OptionItem.PowerOnPlay).Value == SwitchType.Disabled)
			{
				((NYRange)this.POP_Sentence).Range = -1;
			}

			// Ranges are copied only for pins the view has; the rest are skipped.
			foreach (var pin_Sentence in ((IQSpeechBinFile)this.BinFile).Pin_Sentence.Where(pin_Sentence => this.BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)))
			{
				((Pin)this.BaseViewBinFile.Pins[pin_Sentence.Key]).SetRange(pin_Sentence.Value, SentencesModeType.First);
			}

			// OKY1 has no ContainsKey guard, so its PinIOMode option must exist. Output mode gets
			// -1; otherwise it gets the Range option's Digital value.
			if (this.BaseViewBinFile.Pins[PinType.OKY1].GetOption<PinIoModeType>(OptionItem.PinIOMode).Value == PinIoModeType.Output)
				((Pin)this.BaseViewBinFile.Pins[PinType.OKY1]).SetRange(-1, StepTableType.OKY1, SentencesModeType.First);
			else
				((Pin)this.BaseViewBinFile.Pins[PinType.OKY1]).SetRange((int)this.BinFile.GetOption<int>(OptionItem.Range).Digital, StepTableType.OKY1, SentencesModeType.First);

			this.BaseViewBinFile.Option.Add(OptionItem.TotalRom, this.EvData.Length, this.EvData.Length, "0x{0:X}");
			this.BaseViewBinFile.Option.Add(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
			this.BaseViewBinFile.Option.Add(OptionItem.MaxVoiceSectionCount, this.MaxVoiceSectionCount, this.MaxVoiceSectionCount);
			this.BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, this.MaxSentenceCount, this.MaxSentenceCount);
			this.BaseViewBinFile.Option.Add(OptionItem.MaxStepCount, this.MaxStepCount, this.MaxStepCount);
			this.BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, true, 01);
			this.BaseViewBinFile.Option.Add(OptionItem.POP_Sentence, ((NYRange)this.QSpeechBinFile.POP_Sentence).Range, ((NYRange)this.QSpeechBinFile.POP_Sentence).Range);
			var popStepTableType = ((NYRange)((IQSpeechBinFile)this.BinFile).POP_Sentence).StepTableType;
			// The third argument is 1 when the POP step table type is numerically 0, and 0
			// otherwise.
			this.BaseViewBinFile.Option.Add(OptionItem.POP_SentenceStepTableType, popStepTableType, (int)popStepTableType == 0 ? 1 : 0);
		}

		protected override IBinFile GetIBinFile => new NY3LAViewBinFile(this);
		/// <summary>
		/// Same capacities as NY3LABinFileReader: 32 voice sections, no mute sections, 16
		/// sentences, 256 steps.
		/// </summary>
		protected override int MaxVoiceSectionCount => 0x20;
		protected override int MaxMuteSectionCount => 0x00;
		protected override int MaxSentenceCount => 0x10;
		protected override int MaxStepCount => 0x100;

		protected override double Frequency => new NY3LABodyConstants().CalculateFrequency(this.EvData);

		protected override string GetCheckSum()
		{
			var oldPosition = BinaryReader.BaseStream.Position;
			uint checksum = 0;
			// The byte count sits at Length - 0x28 + 8, which is 0x20 bytes before the stream end;
			// summing then starts at offset 0.
			var length = ReadInt32(BinaryReader.BaseStream.Length - 0x28 + 8, 4);
			BinaryReader.BaseStream.Position = 0;

			for (long i = 0; i < length; i++)
			{
				// Bytes 0x2200 to 0x2203 are read but left out of the sum, so the bytes
				// after them keep their positions.
				var value = BinaryReader.ReadByte();
				if ((i == 0x2200) || (i == 0x2201) || (i == 0x2202) || (i == 0x2203))
				{
					continue;
				}
				checksum += value;
			}
			// Restoring the saved position lets later sequential reads continue where they left
			// off.
			BinaryReader.BaseStream.Position = oldPosition;
			// Only the low 24 bits are kept, as six uppercase hex digits, so a sum of 0x1234567
			// yields "234567".
			return $"{checksum & 0xFFFFFF:X6}";
		}
		protected override BaseOptionRegister OptionRegister => new Map_NY3LA_OptionRegister();
		protected override System.Collections.Generic.Dictionary<Options.PinType, BaseOptionRegister> PinsOptionRegister => new Map_NY3LA_PinsOptionRegister();
	}
}
