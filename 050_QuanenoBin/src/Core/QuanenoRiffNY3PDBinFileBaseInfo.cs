/*
 * Reads and writes the base-information block of the NY3PD format. The block holds a range per
 * step table type, a sentence range and table type per pin, the power-on message sentence and,
 * from format version 3, a code checksum flag. The base class drives it through Load when reading
 * and Write when serializing, so both must visit the fields in the same order. Each list comes
 * from ChipSeriesFactory for the current ChipSeries, and a nested converter maps StepTableType to
 * and from a one-byte code.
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
	/// リリース書式の基本情報（ベース）
	/// </summary>
	internal class QuanenoRiffNY3PDBinFileBaseInfo : AbstractQuanenoRiffNY3BinFileBaseInfo
	{
		public QuanenoRiffNY3PDBinFileBaseInfo(QuanenoRiffNY3PDBinFileInfo binFileInfo) : base(binFileInfo) { }
		public QuanenoRiffNY3PDBinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries) { }

		/// <summary>
		/// Reads an Int32 per step table type. Then, for every pin type, it reads an Int32 range
		/// followed by a table-type byte, and then the power-on message range and byte.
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
				// Unknown codes are not rejected; they fall back to OKY1.
				Pin_Sentence[pinType].StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
			}

			// パワーオンメッセージ
			POP_Sentence.Range = reader.ReadInt32();
			POP_Sentence.StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());

			// コードチェックサム
			if (formatVersion >= 3) base.BinFileBaseInfo.SupportReadCodeChecksum = reader.ReadByte() != 0;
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
			// The power-on entry uses the same Int32-plus-byte pair as each pin entry.
			result += writer.WriteValue8(StepTableTypeConverter.Convert(POP_Sentence.StepTableType));

			// コードチェックサム
			result += writer.WriteValue8(base.BinFileBaseInfo.SupportReadCodeChecksum);

			// The total includes the checksum flag byte, which is always written, whereas Load
			// reads it only when formatVersion is 3 or more.
			return result;
		}

		protected override object[] ErrorObject
		{
			get
			{
				// Appends this block's values to the base class list in this order: every step
				// table range, then all pin ranges, then all pin table types, then the power-on
				// range and type.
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
				// A value absent from the table is written as the OKY1 code, 0.
				return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
			}
			/// <summary>
			/// byteから音声ステップテーブル種別への変換
			/// </summary>
			/// <param name="value">byte</param>
			/// <returns>音声ステップテーブル種別</returns>
			internal static StepTableType Convert(byte value)
			{
				// Searches the pairs for the one holding this code. Byte 1 gives OKY2, while an
				// unmapped byte such as 7 falls through to OKY1, so it would be written back as 0.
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
