/*
 * Reads and writes this variant's base info in one fixed order. It writes one int per step-table
 * type, one int range per pin, and then the POP range, with no step-table codes, no second set and
 * no checksum flag. The types and their order come from ChipSeriesFactory for ChipSeries, so Load
 * and Write must always stay in step.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core {
	internal class QuanenoRiffNY3LABinFileBaseInfo : AbstractQuanenoRiffNY3BinFileBaseInfo {
		public QuanenoRiffNY3LABinFileBaseInfo(QuanenoRiffNY3LABinFileInfo binFileInfo) : base(binFileInfo) { }

		public QuanenoRiffNY3LABinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries) { }

		/// <summary>
		/// formatVersion and infoChunk are ignored, so every version has the same layout.
		/// </summary>
		protected override void Load(BinaryReader reader, RiffChunk infoChunk, int formatVersion) {
			foreach (StepTableType stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries)) { this.Range[stepTableType] = reader.ReadInt32(); }
			foreach (PinType pinType in ChipSeriesFactory.PinTypes(ChipSeries)) { this.Pin_Sentence[pinType].Range = reader.ReadInt32(); }
			this.POP_Sentence.Range = reader.ReadInt32();
		}

		/// <summary>
		/// The result sums what each WriteValue32 call returns. C# evaluates the + operands left to
		/// right, which keeps the write order equal to the read order. With 2 step-table types and
		/// 3 pins, that is 6 writes.
		/// </summary>
		protected override long Write(RiffFileWriter writer) {
			return ChipSeriesFactory.StepTableTypes(ChipSeries).Sum(delegate(StepTableType stepTableType) { return writer.WriteValue32(this.Range[stepTableType]); })
			+ ChipSeriesFactory.PinTypes(ChipSeries).Sum(delegate(PinType pinTypes) { return writer.WriteValue32(this.Pin_Sentence[pinTypes].Range); })
			+ writer.WriteValue32(this.POP_Sentence.Range);
		}

		/// <summary>
		/// The values are appended to the base list in the same order they appear in the stream.
		/// </summary>
		protected override object[] ErrorObject {
			get {
				List<object> errorObjects = base.ErrorObject.ToList();
				errorObjects.AddRange(ChipSeriesFactory.StepTableTypes(ChipSeries).Select(delegate(StepTableType stepTableType) { return this.Range[stepTableType]; }).Cast<object>());
				errorObjects.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(delegate(PinType pinType) { return this.Pin_Sentence[pinType].Range; }).Cast<object>());
				errorObjects.AddRange(new object[] { this.POP_Sentence.Range });
				return errorObjects.ToArray();
			}
		}
	}
}
