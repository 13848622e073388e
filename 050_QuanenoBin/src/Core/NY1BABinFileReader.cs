/*
 * Reads NY1BA bin files, building the NY1 view from the xqli chunk as the NY1AA reader does, but
 * with two sets of sentences. After the base settings, SpecialOptionSetting writes the first and
 * second POP sentence options and applies both sets of sentence ranges to pins. It also gives IO3
 * a default IO mode. Up to 32 signal sections and 32 sentences are allowed, with the NY1BA
 * register maps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	internal class NY1BABinFileReader : absNY1BinFileReader
	{
		public NY1BABinFileReader(string fileName)
			: base(fileName)
		{
		}

		public NY1BABinFileReader(Stream stream, bool releaseStream)
			: base(stream, releaseStream)
		{
		}

		protected override void InitializationInformation()
		{
			// If no xqli chunk exists, no view file is built here.
			if (base.Chunks.TryGetChunk("xqli", out RiffChunk chunk))
			{
				if (!chunk.EndChunk)
				{
					base.ReadChunk(chunk);
				}
				BinFile = new NY1ViewBinFile(this);
				GetObject<NY1ViewBinFile>((IBinFile)BinFile)?.Convert(new QuanenoRiffNY1BABinFileInfo(base.BinaryReader, chunk, base.BinFileInfo.ChipSeries));
			}
		}

		protected override void SpecialOptionSetting()
		{
			base.SpecialOptionSetting();
			List<Tuple<OptionItem, OptionItem, NYRange>> popSentenceOptions = new List<Tuple<OptionItem, OptionItem, NYRange>>();
			popSentenceOptions.Add(Tuple.Create(OptionItem.POP_Sentence, OptionItem.POP_Sentence_StepTableType, GetObject<NYRange>((object)NorriTecBinFile.POP_Sentence)));
			popSentenceOptions.Add(Tuple.Create(OptionItem.POP_Sentence_2nd, OptionItem.POP_Sentence_StepTableType_2nd, GetObject<NYRange>((object)NorriTecBinFile.POP_Sentence_2nd)));
			foreach (Tuple<OptionItem, OptionItem, NYRange> item in popSentenceOptions)
			{
				// Each null range becomes value 0, and a null step table type reports OKY1 with
				// digital 0.
				BaseViewBinFile.Option.Add(item.Item1, item.Item3?.Range ?? 0, (long)(item.Item3?.Range ?? 0), (string)null);
				BaseViewBinFile.Option.Add(item.Item2, item.Item3?.StepTableType ?? StepTableType.OKY1, (long)((item.Item3?.StepTableType == StepTableType.OKY1) ? 1 : 0), (string)null);
			}
			foreach (KeyValuePair<PinType, IRange> pinSentence in from pin_Sentence in NorriTecBinFile.Pin_Sentence
				where BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)
				select pin_Sentence)
			{
				// First-set pin ranges use SentencesModeType.First and second-set ranges use
				// Second, so both sets live on the same pins.
				GetPin(pinSentence.Key)?.SetRange(pinSentence.Value, SentencesModeType.First);
			}
			foreach (KeyValuePair<PinType, IRange> pinSentence in from pin_Sentence in NorriTecBinFile.Pin_Sentence_2nd
				where BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)
				select pin_Sentence)
			{
				GetPin(pinSentence.Key)?.SetRange(pinSentence.Value, SentencesModeType.Second);
			}
			foreach (KeyValuePair<StepTableType, int> range in NorriTecBinFile.Range)
			{
				// Only OKY1 entries of each range table are applied, and only when an OKY1 pin
				// exists.
				if (range.Key == StepTableType.OKY1 && BaseViewBinFile.Pins.ContainsKey(PinType.OKY1))
				{
					GetPin(PinType.OKY1)?.SetRange(range.Value, range.Key, SentencesModeType.First);
				}
			}
			foreach (KeyValuePair<StepTableType, int> range in NorriTecBinFile.Range_2nd)
			{
				if (range.Key == StepTableType.OKY1 && BaseViewBinFile.Pins.ContainsKey(PinType.OKY1))
				{
					GetPin(PinType.OKY1)?.SetRange(range.Value, range.Key, SentencesModeType.Second);
				}
			}
			// IO3 gets a mode only when none was set earlier: an enabled ModeSwitch makes it Input
			// with digital 1, and otherwise it becomes Output with digital 0.
			if (BaseViewBinFile.Pins.ContainsKey(PinType.IO3) && !((Pin)BaseViewBinFile.Pins[PinType.IO3]).Option.ContainsKey(OptionItem.PinIOMode))
			{
				if (BaseViewBinFile.GetOption<SwitchType>(OptionItem.ModeSwitch).Value == SwitchType.Enabled)
				{
					GetPin(PinType.IO3)?.Option.Add(OptionItem.PinIOMode, PinIoModeType.Input, 1L, (string)null);
				}
				else
				{
					GetPin(PinType.IO3)?.Option.Add(OptionItem.PinIOMode, PinIoModeType.Output, 0L, (string)null);
				}
			}
		}

		protected override int MaxSignalSectionCount => 32;

		protected override int MaxSentenceCount => 32;

		protected override BaseOptionRegister OptionRegister
		{
			get
			{
				return new Map_NY1BA_OptionRegister();
			}
		}

		protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
		{
			get
			{
				return new Map_NY1BA_PinsOptionRegister();
			}
		}
	}
}
