/*
 * Reads and writes this variant's base info as two sets with the same shape. Each set holds one
 * int per step-table type, one int range per pin and a POP range. Unlike the variant that stores
 * step-table codes, there are no code bytes and no checksum flag. ChipSeriesFactory supplies the
 * step-table and pin types for ChipSeries, so the field count depends on the series. Load and
 * Write must visit them in the same order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core {
	internal class QuanenoRiffNY3MABinFileBaseInfo : AbstractQuanenoRiffNY3BinFileBaseInfo {
		public QuanenoRiffNY3MABinFileBaseInfo(QuanenoRiffNY3MABinFileInfo binFileInfo) : base(binFileInfo) { }

		public QuanenoRiffNY3MABinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries) { }

		/// <summary>
		/// The second set begins right after the first POP range. formatVersion and infoChunk are
		/// not consulted, so every version shares this layout.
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
		/// Each operand is evaluated left to right, so the six groups are written in exactly the
		/// order Load reads them. The return value is the sum of what each WriteValue32 call
		/// returns. With 2 step-table types and 3 pins, that is (2 + 3 + 1) × 2 = 12 writes.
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
		/// The first-set and second-set ranges are appended per group. Both POP ranges are added
		/// together at the end rather than in their stream positions.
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
