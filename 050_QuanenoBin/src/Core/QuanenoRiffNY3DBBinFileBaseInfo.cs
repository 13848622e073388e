/*
 * Reads and writes this chip variant's base-info fields as a flat binary sequence. The first set
 * is one int per step-table type, then an int range and a one-byte step-table code for each pin,
 * then a POP range and code. A second set with the same layout follows, then a checksum flag. Load
 * and Write take the step-table and pin types from ChipSeriesFactory for ChipSeries, so the field
 * count depends on the chip series, and both must iterate in the same order. The nested converter
 * maps StepTableType to and from its stored byte.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core {
	internal class QuanenoRiffNY3DBBinFileBaseInfo : AbstractQuanenoRiffNY3BinFileBaseInfo {
		public QuanenoRiffNY3DBBinFileBaseInfo(QuanenoRiffNY3DBBinFileInfo binFileInfo) : base(binFileInfo) { }

		public QuanenoRiffNY3DBBinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries) { }

		/// <summary>
		/// The read order has to mirror Write field for field: ranges, then an int followed by a
		/// code byte for each pin, then POP, and the same again for the second set. infoChunk is
		/// not used here.
		/// </summary>
		protected override void Load(BinaryReader reader, RiffChunk infoChunk, int formatVersion) {
			foreach (StepTableType stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries)) { this.Range[stepTableType] = reader.ReadInt32(); }
			foreach (PinType pinType in ChipSeriesFactory.PinTypes(ChipSeries)) {
				this.Pin_Sentence[pinType].Range = reader.ReadInt32();
				this.Pin_Sentence[pinType].StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
			}
			this.POP_Sentence.Range = reader.ReadInt32();
			this.POP_Sentence.StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
			foreach (StepTableType stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries)) { this.Range_2nd[stepTableType] = reader.ReadInt32(); }
			foreach (PinType pinType in ChipSeriesFactory.PinTypes(ChipSeries)) {
				this.Pin_Sentence_2nd[pinType].Range = reader.ReadInt32();
				this.Pin_Sentence_2nd[pinType].StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
			}
			this.POP_Sentence_2nd.Range = reader.ReadInt32();
			this.POP_Sentence_2nd.StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
			// The flag byte exists only in format version 3 and later, and any nonzero value reads
			// as true. For older versions this property is not assigned here.
			if (formatVersion >= 3) { this.BinFileBaseInfo.SupportReadCodeChecksum = reader.ReadByte() != 0; }
		}

		/// <summary>
		/// size accumulates the values returned by every write call. With 2 step-table types and 3
		/// pins, each set makes 2 + 3×2 + 2 = 10 writes, and the flag adds one more.
		/// </summary>
		protected override long Write(RiffFileWriter writer) {
			long size =
			ChipSeriesFactory.StepTableTypes(ChipSeries).Sum(delegate(StepTableType stepTableType) { return writer.WriteValue32(this.Range[stepTableType]); });
			foreach (PinType pinType in ChipSeriesFactory.PinTypes(ChipSeries)) {
				size += writer.WriteValue32(this.Pin_Sentence[pinType].Range);
				size += writer.WriteValue8(StepTableTypeConverter.Convert(this.Pin_Sentence[pinType].StepTableType));
			}
			size += writer.WriteValue32(this.POP_Sentence.Range);
			size += writer.WriteValue8(StepTableTypeConverter.Convert(this.POP_Sentence.StepTableType));
			size +=
			ChipSeriesFactory.StepTableTypes(ChipSeries).Sum(delegate(StepTableType stepTableType) { return writer.WriteValue32(this.Range_2nd[stepTableType]); });
			foreach (PinType pinType in ChipSeriesFactory.PinTypes(ChipSeries)) {
				size += writer.WriteValue32(this.Pin_Sentence_2nd[pinType].Range);
				size += writer.WriteValue8(StepTableTypeConverter.Convert(this.Pin_Sentence_2nd[pinType].StepTableType));
			}
			size += writer.WriteValue32(this.POP_Sentence_2nd.Range);
			size += writer.WriteValue8(StepTableTypeConverter.Convert(this.POP_Sentence_2nd.StepTableType));
			// The flag is written whatever format version the file was loaded from.
			size += writer.WriteValue8(this.BinFileBaseInfo.SupportReadCodeChecksum);
			return size;
		}

		/// <summary>
		/// Values are appended in groups: first-set ranges, pin ranges, pin codes, then the same
		/// three groups for the second set. All four POP values come last, which is not the order
		/// used in the stream.
		/// </summary>
		protected override object[] ErrorObject {
			get {
				List<object> errorObjects = base.ErrorObject.ToList();
				errorObjects.AddRange(ChipSeriesFactory.StepTableTypes(ChipSeries).Select(delegate(StepTableType stepTableType) { return this.Range[stepTableType]; }).Cast<object>());
				errorObjects.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(delegate(PinType pinType) { return this.Pin_Sentence[pinType].Range; }).Cast<object>());
				errorObjects.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(delegate(PinType pinType) { return this.Pin_Sentence[pinType].StepTableType; }).Cast<object>());
				errorObjects.AddRange(ChipSeriesFactory.StepTableTypes(ChipSeries).Select(delegate(StepTableType stepTableType) { return this.Range_2nd[stepTableType]; }).Cast<object>());
				errorObjects.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(delegate(PinType pinType) { return this.Pin_Sentence_2nd[pinType].Range; }).Cast<object>());
				errorObjects.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(delegate(PinType pinType) { return this.Pin_Sentence_2nd[pinType].StepTableType; }).Cast<object>());
				errorObjects.AddRange(new object[] { this.POP_Sentence.Range, this.POP_Sentence.StepTableType, this.POP_Sentence_2nd.Range, this.POP_Sentence_2nd.StepTableType });
				return errorObjects.ToArray();
			}
		}

		/// <summary>
		/// Only OKY1 (byte 0) and OKY2 (byte 1) have codes. Everything else falls back to OKY1.
		/// </summary>
		private static class StepTableTypeConverter {
			private static StepTableType DEFAULT_VALUE { get { return StepTableType.OKY1; } }

			/// <summary>
			/// An enum value that is not in the table is written as OKY1's byte.
			/// </summary>
			internal static byte Convert(StepTableType value) { return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE]; }

			/// <summary>
			/// Decoding is a linear search over the two entries. A stored byte such as 5 reads as
			/// OKY1, so loading and then saving rewrites it as 0.
			/// </summary>
			internal static StepTableType Convert(byte value) {
				if (COLLECTION.ContainsValue(value)) {
					foreach (KeyValuePair<StepTableType, byte> item in COLLECTION) { if (item.Value == value) { return item.Key; } }
				}
				return DEFAULT_VALUE;
			}

			private static readonly Dictionary<StepTableType, byte>
			COLLECTION = new Dictionary<StepTableType, byte>() { { StepTableType.OKY1, 0 }, { StepTableType.OKY2, 1 } };
		}
	}
}
