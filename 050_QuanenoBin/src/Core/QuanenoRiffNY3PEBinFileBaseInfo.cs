/*
 * Reads and writes the base-information block of the NY3PE format: a range per step table type, a
 * range and table-type byte per pin type, and the power-on message range and byte. Each list is
 * taken from ChipSeriesFactory for the current ChipSeries. The base class calls Load when reading
 * and Write when serializing, so both keep the same field order, and unlike the NY3PD block there
 * is no checksum flag. A nested converter maps StepTableType to its one-byte code.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// 標準書式の基本情報（ベース）
	/// </summary>
	internal class QuanenoRiffNY3PEBinFileBaseInfo : AbstractQuanenoRiffNY3BinFileBaseInfo
	{
		public QuanenoRiffNY3PEBinFileBaseInfo(QuanenoRiffNY3PEBinFileInfo binFileInfo) : base(binFileInfo) { }
		public QuanenoRiffNY3PEBinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries) { }

		/// <summary>
		/// formatVersion is not consulted here, so the layout is the same for every version.
		/// </summary>
		protected override void Load(BinaryReader reader, RiffChunk infoChunk, int formatVersion)
		{
			// 音声ステップ
			foreach (var stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries))
				Range[stepTableType] = reader.ReadInt32();

			// ピン出力
			foreach (var pinType in ChipSeriesFactory.PinTypes(ChipSeries))
			{
				Pin_Sentence[pinType].Range = reader.ReadInt32();
				// An unknown table-type byte becomes OKY1 rather than failing the read.
				Pin_Sentence[pinType].StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
			}

			// パワーオンメッセージ
			POP_Sentence.Range = reader.ReadInt32();
			POP_Sentence.StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
		}
		protected override long Write(RiffFileWriter writer)
		{
			// 音声ステップ
			long result = ChipSeriesFactory.StepTableTypes(ChipSeries).Sum
			(
				stepTableType => writer.WriteValue32(Range[stepTableType])
			);

			// ピン出力
			foreach (var pinType in ChipSeriesFactory.PinTypes(ChipSeries))
			{
				result += writer.WriteValue32(Pin_Sentence[pinType].Range);
				result += writer.WriteValue8(StepTableTypeConverter.Convert(Pin_Sentence[pinType].StepTableType));
			}

			// パワーオンメッセージ
			result += writer.WriteValue32(POP_Sentence.Range);
			result += writer.WriteValue8(StepTableTypeConverter.Convert(POP_Sentence.StepTableType));

			// The total is the sum of the values returned by each writer call.
			return result;
		}

		protected override object[] ErrorObject
		{
			get
			{
				// Extends the base list in this order: all step table ranges, then all pin ranges,
				// then all pin table types, then the power-on range and type.
				var result = base.ErrorObject.ToList();

				// 音声ステップ
				result.AddRange
				(
					ChipSeriesFactory.StepTableTypes(ChipSeries).Select
					(
						stepTableType => Range[stepTableType]
					).Cast<object>()
				);

				// ピン出力
				result.AddRange
				(
					ChipSeriesFactory.PinTypes(ChipSeries).Select
					(
						pinType => Pin_Sentence[pinType].Range
					).Cast<object>()
				);
				result.AddRange
				(
					ChipSeriesFactory.PinTypes(ChipSeries).Select
					(
						pinType => Pin_Sentence[pinType].StepTableType
					).Cast<object>()
				);

				// パワーオンメッセージ
				result.AddRange(new object[] { POP_Sentence.Range, POP_Sentence.StepTableType });

				return result.ToArray();
			}
		}

		/// <summary>
		/// 音声ステップテーブル種別コンバーター
		/// </summary>
		private static class StepTableTypeConverter
		{
			/// <summary>
			/// 音声ステップテーブル種別既定値（NULL安全）
			/// </summary>
			private static StepTableType DEFAULT_VALUE { get { return StepTableType.OKY1; } }
			/// <summary>
			/// 音声ステップテーブル種別→byteへの変換
			/// </summary>
			/// <param name="value">音声ステップテーブル種別</param>
			/// <returns>byte</returns>
			internal static byte Convert(StepTableType value)
			{
				// A table type outside the mapping is written with the OKY1 code, 0.
				return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
			}
			/// <summary>
			/// byteから音声ステップテーブル種別への変換
			/// </summary>
			/// <param name="value">byte</param>
			/// <returns>音声ステップテーブル種別</returns>
			internal static StepTableType Convert(byte value)
			{
				// Searches the pairs for this code. Byte 0 gives OKY1 and byte 1 gives OKY2, while
				// any other byte, for example 9, also yields OKY1.
				if (COLLECTION.ContainsValue(value)) foreach (var pair in COLLECTION) if (pair.Value == value) return pair.Key;

				return DEFAULT_VALUE;
			}
			/// <summary>
			/// コレクション
			/// </summary>
			private static readonly Dictionary<StepTableType, byte> COLLECTION = new Dictionary<StepTableType, byte>
			{
				{ StepTableType.OKY1, 0 },
				{ StepTableType.OKY2, 1 },
			};
		}
	}
}
