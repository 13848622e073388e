/*
 * Holds the complete contents of an NY1 bin file (header, signal sections, step tables, ranges and
 * pin ranges, each in a first and second set) for subclasses that read or write them as RIFF
 * chunks. The chip-series constructor fills every property with empty collections. The file
 * constructor then swaps in the NY1BinFile's own instances, while the reader constructor does only
 * the empty setup and leaves chunk parsing to the subclass constructor body.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Bin.Core
{
	public abstract class AbstractQuanenoRiffNY1BinFileInfo : IRiffFormatSerializable
	{
		protected internal NY1BinFileBaseInfo BinFileBaseInfo { get; protected set; }
		public List<NY1SignalSection> SignalSections { get; protected set; }
		public Dictionary<StepTableType, List<IStep>> Sentences { get; protected set; }
		public Dictionary<StepTableType, List<IStep>> Sentences_2nd { get; protected set; }
		public Dictionary<StepTableType, int> Range { get; protected set; }
		public Dictionary<StepTableType, int> Range_2nd { get; protected set; }
		public Dictionary<PinType, IRange> Pin_Sentence { get; protected set; }
		public Dictionary<PinType, IRange> Pin_Sentence_2nd { get; protected set; }
		public IRange POP_Sentence { get; protected set; }
		public IRange POP_Sentence_2nd { get; protected set; }
		internal ChipSeries ChipSeries { get; private set; }
		/// <summary>
		/// Unlike the header class, Range and Pin_Sentence start empty here, with no per-type
		/// defaults.
		/// </summary>
		private void Initialization(ChipSeries chipSeries) {
			ChipSeries = chipSeries;
			BinFileBaseInfo = new NY1BinFileBaseInfo();
			SignalSections = new List<NY1SignalSection>();
			Sentences = new Dictionary<StepTableType, List<IStep>>();
			Sentences_2nd = new Dictionary<StepTableType, List<IStep>>();
			Range = new Dictionary<StepTableType, int>();
			Range_2nd = new Dictionary<StepTableType, int>();
			Pin_Sentence = new Dictionary<PinType, IRange>();
			Pin_Sentence_2nd = new Dictionary<PinType, IRange>();
			POP_Sentence = new NYRange();
			POP_Sentence_2nd = new NYRange();
		}
		/// <summary>
		/// The chip series comes from the bin file's BinFileInfo before SetInformation runs.
		/// </summary>
		internal AbstractQuanenoRiffNY1BinFileInfo(NY1BinFile binFile) : this(binFile.BinFileInfo.ChipSeries) => SetInformation(binFile);
		/// <summary>
		/// Assigns references, so this object and the bin file share the same lists and
		/// dictionaries.
		/// </summary>
		private void SetInformation(IQLightBinFile binFile) {
			BinFileBaseInfo = binFile.NorriTecBinFileInfo;
			SignalSections = binFile.SignalSections;
			Sentences = binFile.Sentences;
			Sentences_2nd = binFile.Sentences_2nd;
			Range = binFile.Range;
			Range_2nd = binFile.Range_2nd;
			Pin_Sentence = binFile.Pin_Sentence;
			Pin_Sentence_2nd = binFile.Pin_Sentence_2nd;
			POP_Sentence = binFile.POP_Sentence;
			POP_Sentence_2nd = binFile.POP_Sentence_2nd;
		}
		protected internal AbstractQuanenoRiffNY1BinFileInfo(ChipSeries chipSeries) => Initialization(chipSeries);
		internal AbstractQuanenoRiffNY1BinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : this(chipSeries) { }
		public abstract long Serialize(RiffFileWriter writer);
	}
}
