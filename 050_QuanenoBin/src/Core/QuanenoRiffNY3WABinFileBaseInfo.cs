/*
 * Reads and writes this variant's base info as a primary set and a second set laid out
 * identically. Each set stores an int for every step-table type, an int range for every pin and
 * one POP range, and nothing else: no step-table code bytes and no checksum flag. The step-table
 * and pin types come from ChipSeriesFactory for ChipSeries, so how many ints appear depends on the
 * series. Load and Write have to match position for position.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core {
	internal class QuanenoRiffNY3WABinFileBaseInfo : AbstractQuanenoRiffNY3BinFileBaseInfo {
		public QuanenoRiffNY3WABinFileBaseInfo(QuanenoRiffNY3WABinFileInfo binFileInfo) : base(binFileInfo) { }

		public QuanenoRiffNY3WABinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries) { }

		/// <summary>
		/// Both sets are read back to back with no separator. The format version does not change
		/// the layout.
		/// </summary>
		protected override void Load(BinaryReader reader, RiffChunk infoChunk, int formatVersion) {
			foreach (StepTableType stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries)) { this.Range[stepTableType] = reader.ReadInt32(); }
			foreach (PinType pinType in ChipSeriesFactory.PinTypes(ChipSeries)) { this.Pin_Sentence[pinType].Range = reader.ReadInt32(); }
			this.POP_Sentence.Range = reader.ReadInt32();
			foreach (StepTableType stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries)) { this.Range_2nd[stepTableType] = reader.ReadInt32(); }
			foreach (PinType pinType in ChipSeriesFactory.PinTypes(ChipSeries)) { this.Pin_Sentence_2nd[pinType].Range = reader.ReadInt32(); }
			this.POP_Sentence_2nd.Range = reader.ReadInt32();
		}

		/// <summary>
		/// The + chain runs its operands left to right, so the writes land in the same sequence
		/// Load expects. The sum adds up the return values of the WriteValue32 calls. For example,
		/// 1 step-table type and 4 pins give 6 writes per set and 12 overall.
		/// </summary>
		protected override long Write(RiffFileWriter writer) {
			return ChipSeriesFactory.StepTableTypes(ChipSeries).Sum(delegate(StepTableType stepTableType) { return writer.WriteValue32(this.Range[stepTableType]); })
			+ ChipSeriesFactory.PinTypes(ChipSeries).Sum(delegate(PinType pinTypes) { return writer.WriteValue32(this.Pin_Sentence[pinTypes].Range); })
			+ writer.WriteValue32(this.POP_Sentence.Range)
			+ ChipSeriesFactory.StepTableTypes(ChipSeries).Sum(delegate(StepTableType stepTableType) { return writer.WriteValue32(this.Range_2nd[stepTableType]); })
			+ ChipSeriesFactory.PinTypes(ChipSeries).Sum(delegate(PinType pinTypes) { return writer.WriteValue32(this.Pin_Sentence_2nd[pinTypes].Range); })
			+ writer.WriteValue32(this.POP_Sentence_2nd.Range);
		}

		/// <summary>
		/// The grouping matches the stream except that both POP ranges are appended last, after the
		/// second-set pin ranges.
		/// </summary>
		protected override object[] ErrorObject {
			get {
				List<object> errorObjects = base.ErrorObject.ToList();
				errorObjects.AddRange(ChipSeriesFactory.StepTableTypes(ChipSeries).Select(delegate(StepTableType stepTableType) { return this.Range[stepTableType]; }).Cast<object>());
				errorObjects.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(delegate(PinType pinType) { return this.Pin_Sentence[pinType].Range; }).Cast<object>());
				errorObjects.AddRange(ChipSeriesFactory.StepTableTypes(ChipSeries).Select(delegate(StepTableType stepTableType) { return this.Range_2nd[stepTableType]; }).Cast<object>());
				errorObjects.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(delegate(PinType pinType) { return this.Pin_Sentence_2nd[pinType].Range; }).Cast<object>());
				errorObjects.AddRange(new object[] { this.POP_Sentence.Range, this.POP_Sentence_2nd.Range });
				return errorObjects.ToArray();
			}
		}
	}
}
