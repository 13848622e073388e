/*
 * Stores two sets of range settings for the NY1 BA base info: a primary set and a _2nd set with
 * the same shape. Each set is one 32-bit range per step table type of the chip series, then a
 * 32-bit range plus a one-byte step table code per pin type, then the POP range and its code. Load
 * and Write walk the factory's step table and pin lists in the same order, so any change to the
 * layout must be made in both. The nested converter maps step table types to single-byte codes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	internal class QuanenoRiffNY1BABinFileBaseInfo : AbstractQuanenoRiffNY1BinFileBaseInfo
	{
		public QuanenoRiffNY1BABinFileBaseInfo(QuanenoRiffNY1BABinFileInfo binFileInfo) : base(binFileInfo)
		{
		}

		public QuanenoRiffNY1BABinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries)
		{
		}

		/// <summary>
		/// The layout holds per set: with two step table types and three pins, one set takes 2×4 +
		/// 3×5 + 5 = 28 bytes, so both sets together take 56.
		/// </summary>
		protected override void Load(BinaryReader reader, RiffChunk infoChunk)
		{
			foreach (var item in ChipSeriesFactory.StepTableTypes(ChipSeries))
			{
				this.Range[item] = reader.ReadInt32();
			}
			foreach (var item in ChipSeriesFactory.PinTypes(ChipSeries))
			{
				this.Pin_Sentence[item].Range = reader.ReadInt32();
				// Codes other than 0x00 and 0x01 read as OKY1.
				this.Pin_Sentence[item].StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
			}
			this.POP_Sentence.Range = reader.ReadInt32();
			this.POP_Sentence.StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
			// The second set starts right after the first POP code, with no separator or count.
			foreach (var item in ChipSeriesFactory.StepTableTypes(ChipSeries))
			{
				this.Range_2nd[item] = reader.ReadInt32();
			}
			foreach (var item in ChipSeriesFactory.PinTypes(ChipSeries))
			{
				this.Pin_Sentence_2nd[item].Range = reader.ReadInt32();
				this.Pin_Sentence_2nd[item].StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
			}
			this.POP_Sentence_2nd.Range = reader.ReadInt32();
			this.POP_Sentence_2nd.StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
		}
		protected override long Write(RiffFileWriter writer)
		{
			// Byte counts reported by the writer are summed in the same field order that Load
			// reads.
			long length = 
				ChipSeriesFactory.StepTableTypes(ChipSeries).Sum(stepTableType => writer.WriteValue32(this.Range[stepTableType]));
			foreach (var item in ChipSeriesFactory.PinTypes(ChipSeries))
			{
				length += writer.WriteValue32(this.Pin_Sentence[item].Range);
				length += writer.WriteValue8(StepTableTypeConverter.Convert(this.Pin_Sentence[item].StepTableType));
			}
			length += writer.WriteValue32(this.POP_Sentence.Range);
			length += writer.WriteValue8(StepTableTypeConverter.Convert(this.POP_Sentence.StepTableType));
			// The second set is written with the same shape as the first, matching where Load
			// starts reading Range_2nd.
			length += ChipSeriesFactory.StepTableTypes(ChipSeries).Sum(stepTableType => writer.WriteValue32(this.Range_2nd[stepTableType]));
			foreach (var item in ChipSeriesFactory.PinTypes(ChipSeries))
			{
				length += writer.WriteValue32(this.Pin_Sentence_2nd[item].Range);
				length += writer.WriteValue8(StepTableTypeConverter.Convert(this.Pin_Sentence_2nd[item].StepTableType));
			}
			length += writer.WriteValue32(this.POP_Sentence_2nd.Range);
			length += writer.WriteValue8(StepTableTypeConverter.Convert(this.POP_Sentence_2nd.StepTableType));
			return length;
		}

		protected override object[] ErrorObject
		{
			get
			{
				// Unlike the byte layout, values are grouped by kind: a set's ranges, then its pin
				// ranges, then its pin step table types, with all four POP entries at the end.
				var errorObjects = base.ErrorObject.ToList();
				errorObjects.AddRange(ChipSeriesFactory.StepTableTypes(ChipSeries).Select(stepTableType => this.Range[stepTableType]).Cast<object>());
				errorObjects.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(pinType => this.Pin_Sentence[pinType].Range).Cast<object>());
				errorObjects.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(pinType => this.Pin_Sentence[pinType].StepTableType).Cast<object>());
				errorObjects.AddRange(ChipSeriesFactory.StepTableTypes(ChipSeries).Select(stepTableType => this.Range_2nd[stepTableType]).Cast<object>());
				errorObjects.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(pinType => this.Pin_Sentence_2nd[pinType].Range).Cast<object>());
				errorObjects.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(pinType => this.Pin_Sentence_2nd[pinType].StepTableType).Cast<object>());
				errorObjects.AddRange(new object[] {
					this.POP_Sentence.Range,
					this.POP_Sentence.StepTableType,
					this.POP_Sentence_2nd.Range,
					this.POP_Sentence_2nd.StepTableType,
				});
				return errorObjects.ToArray();
			}
		}

		/// <summary>
		/// Being a protected nested class, it can be used from classes derived from this one.
		/// </summary>
		protected static class StepTableTypeConverter
		{
			private static StepTableType DEFAULT_VALUE => StepTableType.OKY1;
			private static readonly Dictionary<StepTableType, byte> COLLECTION = new Dictionary<StepTableType, byte>()
			{
				{StepTableType.OKY1, 0x00},
				{StepTableType.OKY2, 0x01},
			};

			internal static byte Convert(StepTableType value)
			{
				// An unmapped StepTableType is written as 0x00, which is OKY1's code.
				return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
			}

			internal static StepTableType Convert(byte value)
			{
				// An unmapped byte such as 0x02 reads as OKY1.
				if (COLLECTION.ContainsValue(value))
				{
					foreach (var keyvalue in COLLECTION)
					{
						if (keyvalue.Value == value)
						{
							return keyvalue.Key;
						}
					}
				}
				return DEFAULT_VALUE;
			}
		}
	}
}
