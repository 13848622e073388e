/*
 * Reads NY1AA bin files through the NY1 reader. InitializationInformation builds the NY1 view file
 * from the xqli chunk. After the base settings, SpecialOptionSetting copies the parsed POP
 * sentence range and the sentence ranges into view options and pins. The reader allows at most 8
 * signal sections and 1 sentence and uses the NY1AA register maps.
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
	internal class NY1AABinFileReader : absNY1BinFileReader
	{
		public NY1AABinFileReader(string fileName)
			: base(fileName)
		{
		}

		public NY1AABinFileReader(Stream stream, bool releaseStream)
			: base(stream, releaseStream)
		{
		}

		protected override void InitializationInformation()
		{
			// Without an xqli chunk, BinFile is not created here; the chunk body is read only when
			// the chunk is not marked as the end chunk.
			if (base.Chunks.TryGetChunk("xqli", out RiffChunk chunk))
			{
				if (!chunk.EndChunk)
				{
					base.ReadChunk(chunk);
				}
				BinFile = new NY1ViewBinFile(this);
				GetObject<NY1ViewBinFile>((IBinFile)BinFile)?.Convert(new QuanenoRiffNY1AABinFileInfo(base.BinaryReader, chunk, base.BinFileInfo.ChipSeries));
			}
		}

		protected override void SpecialOptionSetting()
		{
			base.SpecialOptionSetting();
			List<Tuple<OptionItem, OptionItem, NYRange>> rangeOptions = new List<Tuple<OptionItem, OptionItem, NYRange>>();
			rangeOptions.Add(Tuple.Create(OptionItem.POP_Sentence, OptionItem.POP_Sentence_StepTableType, GetObject<NYRange>((object)NorriTecBinFile.POP_Sentence)));
			foreach (Tuple<OptionItem, OptionItem, NYRange> item in rangeOptions)
			{
				// A missing range gives value and digital 0; a missing step table type still
				// reports OKY1, but with digital 0, because the null comparison is false.
				BaseViewBinFile.Option.Add(item.Item1, item.Item3?.Range ?? 0, (long)(item.Item3?.Range ?? 0), (string)null);
				BaseViewBinFile.Option.Add(item.Item2, item.Item3?.StepTableType ?? StepTableType.OKY1, (long)((item.Item3?.StepTableType == StepTableType.OKY1) ? 1 : 0), (string)null);
			}
			foreach (KeyValuePair<PinType, IRange> pinSentence in from pin_Sentence in NorriTecBinFile.Pin_Sentence
				where BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)
				select pin_Sentence)
			{
				GetPin(pinSentence.Key)?.SetRange(pinSentence.Value, SentencesModeType.First);
			}
			foreach (KeyValuePair<StepTableType, int> range in NorriTecBinFile.Range)
			{
				// Only OKY1 ranges are applied, and only when the view has an OKY1 pin.
				if (range.Key == StepTableType.OKY1 && BaseViewBinFile.Pins.ContainsKey(PinType.OKY1))
				{
					GetPin(PinType.OKY1)?.SetRange(range.Value, range.Key, SentencesModeType.First);
				}
			}
		}

		protected override int MaxSignalSectionCount => 8;

		protected override int MaxSentenceCount => 1;

		protected override BaseOptionRegister OptionRegister
		{
			get
			{
				return new Map_NY1AA_OptionRegister();
			}
		}

		protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
		{
			get
			{
				return new Map_NY1AA_PinsOptionRegister();
			}
		}
	}
}
