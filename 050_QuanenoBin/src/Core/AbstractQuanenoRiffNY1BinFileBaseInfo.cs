/*
 * Reads and writes the fixed header block of an NY1 bin file: a format version, two ROM sizes and
 * a voltage byte, followed by whatever fields a subclass handles through Load and Write.
 * Construction first runs Initialization, which builds the range and pin dictionaries from the
 * chip series. It then either reads the header from a RIFF chunk or replaces everything with
 * references from an existing file-info object. Serialize writes fields in the same order BaseLoad
 * reads them, so the two must change together.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
	internal abstract class AbstractQuanenoRiffNY1BinFileBaseInfo : IRiffFormatSerializable
	{
		internal NY1BinFileBaseInfo BinFileBaseInfo { get; private set; }
		protected ChipSeries ChipSeries { get; private set; }
		internal IRange POP_Sentence { get; private set; }
		public IRange POP_Sentence_2nd { get; private set; }
		internal Dictionary<StepTableType, int> Range { get; private set; }
		internal Dictionary<StepTableType, int> Range_2nd { get; private set; }
		internal Dictionary<PinType, IRange> Pin_Sentence { get; private set; }
		internal Dictionary<PinType, IRange> Pin_Sentence_2nd { get; private set; }
		/// <summary>
		/// Maps voltage settings to their stored byte and back; anything outside the three listed
		/// entries falls back to V30, so reading byte 0x20 yields V30 and writing an unlisted
		/// VoltageType writes 0x30.
		/// </summary>
		private static class VoltageConverter {
			private static VoltageType DEFAULT_VALUE => VoltageType.V30;
			private static readonly Dictionary<VoltageType, byte> COLLECTION = new Dictionary<VoltageType, byte> {
				{ VoltageType.V15,(byte)0x15 },
				{ VoltageType.V30,(byte)0x30 },
				{ VoltageType.V45,(byte)0x45 },
			};
			internal static byte Convert(VoltageType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
			internal static VoltageType Convert(byte value) {
				if (COLLECTION.ContainsValue(value)) foreach (var KV in COLLECTION) if (KV.Value == value) return KV.Key;
				return DEFAULT_VALUE;
			}
		}
		private readonly FormatException ErrorMessageException = new FormatException("not a ny1 base bin file format.");
		private AbstractQuanenoRiffNY1BinFileBaseInfo(ChipSeries chipSeries) => BaseInitialization(chipSeries);
		/// <summary>
		/// Takes the ChipSeries from the source object, then points the header info and every
		/// dictionary and range at the source's instances. The collections Initialization just
		/// built are discarded, and edits through either object reach the same collections.
		/// </summary>
		internal AbstractQuanenoRiffNY1BinFileBaseInfo(AbstractQuanenoRiffNY1BinFileInfo binFileInfo) : this(binFileInfo.ChipSeries) {
			BinFileBaseInfo = binFileInfo.BinFileBaseInfo;
			POP_Sentence = binFileInfo.POP_Sentence;
			POP_Sentence_2nd = binFileInfo.POP_Sentence_2nd;
			Range = binFileInfo.Range;
			Range_2nd = binFileInfo.Range_2nd;
			Pin_Sentence = binFileInfo.Pin_Sentence;
			Pin_Sentence_2nd = binFileInfo.Pin_Sentence_2nd;
		}
		internal AbstractQuanenoRiffNY1BinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : this(chipSeries) => BaseLoad(reader, infoChunk);
		/// <summary>
		/// Jumps to the chunk's start, reads the header fields and then the subclass part, marks
		/// the chunk consumed and restores the caller's stream position; any failure while reading
		/// surfaces as the shared FormatException.
		/// </summary>
		private void BaseLoad(BinaryReader reader, RiffChunk infoChunk) {
			try {
				var position = reader.BaseStream.Position;
				reader.BaseStream.Position = infoChunk.StreamPosition;
				BinFileBaseInfo.NorriTecBinFileFormatVer = reader.ReadInt32();
				BinFileBaseInfo.UsedRom = reader.ReadInt64();
				BinFileBaseInfo.RecommendedUsedRom = reader.ReadInt64();
				BinFileBaseInfo.Voltage = VoltageConverter.Convert(reader.ReadByte());
				Load(reader, infoChunk);
				infoChunk.EndChunk = true;
				reader.BaseStream.Position = position;
			} catch {
				throw ErrorMessageException;
			} finally {
				if (ErrorObject.Any(obj => null == obj)) {
					throw ErrorMessageException;
				}
			}
		}
		/// <summary>
		/// Subclasses can extend this list with their own loaded fields; BaseLoad rejects the file
		/// when any entry is null.
		/// </summary>
		protected virtual object[] ErrorObject => new object[] {
			BinFileBaseInfo.NorriTecBinFileFormatVer,
			BinFileBaseInfo.UsedRom,
			BinFileBaseInfo.RecommendedUsedRom,
			BinFileBaseInfo.Voltage,
		};
		protected abstract void Load(BinaryReader reader, RiffChunk infoChunk);
		private void BaseInitialization(ChipSeries chipSeries) => Initialization(chipSeries);
		public virtual long Serialize(RiffFileWriter writer) => 0L +
			writer.WriteValue32(BinFileBaseInfo.NorriTecBinFileFormatVer) +
			writer.WriteValue64(BinFileBaseInfo.UsedRom) +
			writer.WriteValue64(BinFileBaseInfo.RecommendedUsedRom) +
			writer.WriteValue8(VoltageConverter.Convert(BinFileBaseInfo.Voltage)) +
			Write(writer);
		protected abstract long Write(RiffFileWriter writer);
		/// <summary>
		/// Virtual and called from the constructor, so an override runs before the derived
		/// constructor body. Every step table type starts with range -1 and every pin type with a
		/// fresh NYRange, in both the first and second sets.
		/// </summary>
		protected virtual void Initialization(ChipSeries chipSeries) {
			ChipSeries = chipSeries;
			BinFileBaseInfo = new NY1BinFileBaseInfo();
			Range = new Dictionary<StepTableType, int>();
			Range_2nd = new Dictionary<StepTableType, int>();
			foreach (var index in ChipSeriesFactory.StepTableTypes(ChipSeries)) {
				Range.Add(index, -1);
				Range_2nd.Add(index, -1);
			}
			Pin_Sentence = new Dictionary<PinType, IRange>();
			Pin_Sentence_2nd = new Dictionary<PinType, IRange>();
			foreach (var pinType in ChipSeriesFactory.PinTypes(ChipSeries)) {
				Pin_Sentence.Add(pinType, new NYRange());
				Pin_Sentence_2nd.Add(pinType, new NYRange());
			}
			POP_Sentence = new NYRange();
			POP_Sentence_2nd = new NYRange();
		}
	}
}
