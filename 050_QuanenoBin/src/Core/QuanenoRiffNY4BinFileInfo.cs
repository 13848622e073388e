/*
 * Reads and writes the range table of a qSpeech info chunk in one fixed order. First comes a
 * 32-bit range per step table type, then a 32-bit range and a one-byte step table code per pin,
 * then the POP range and code; the whole layout then repeats for the second set. Load and Write
 * walk that same order, ErrorObject lists the same values, and a nested converter maps step table
 * types to their byte codes. The second class keeps its base's behaviour but reads and writes no
 * body of its own.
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
    /// Values live in the base class's dictionaries; every Pin_Sentence and POP entry is cast to
    /// NYRange, so those entries must be NYRange instances.
    /// </summary>
    internal class QuanenoRiffNY4BinFileBaseInfo
        : AbstractQuanenoRiffNY3BinFileBaseInfo
    {
        /// <summary>
        /// Built around an existing speech info when writing, as the qspi chunk of
        /// QuanenoRiffNY4QSpeechInfo does.
        /// </summary>
        public QuanenoRiffNY4BinFileBaseInfo(QuanenoRiffNY4QSpeechInfo binFileInfo)
            : base(binFileInfo)
        {
        }

        public QuanenoRiffNY4BinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries)
            : base(reader, infoChunk, chipSeries)
        {
        }

        /// <summary>
        /// The read order must match Write field for field, because one misplaced read shifts every
        /// later value.
        /// </summary>
        protected override void Load(BinaryReader reader, RiffChunk infoChunk, int formatVersion)
        {
            // For _SLC87AnX files with format version below 2, the _SLC87AnW pin list decides how
            // many pin entries are read; all other cases use the chip series' own pins.
            var pinTypes = ChipSeriesFactory.PinTypes(formatVersion >= 2 || ChipSeries != ChipSeries._SLC87AnX ? ChipSeries : ChipSeries._SLC87AnW);

            // One Int32 is read for each step table type of the chip series.
            foreach (StepTableType stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries))
                Range[stepTableType] = reader.ReadInt32();

            foreach (PinType pinType in pinTypes)
            {
                ((NYRange)Pin_Sentence[pinType]).Range = reader.ReadInt32();
                ((NYRange)Pin_Sentence[pinType]).StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
            }

            ((NYRange)POP_Sentence).Range = reader.ReadInt32();
            ((NYRange)POP_Sentence).StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());

            // Second set, read with the same layout as the first.
            foreach (StepTableType stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries))
                Range_2nd[stepTableType] = reader.ReadInt32();

            foreach (PinType pinType in pinTypes)
            {
                ((NYRange)Pin_Sentence_2nd[pinType]).Range = reader.ReadInt32();
                ((NYRange)Pin_Sentence_2nd[pinType]).StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
            }

            ((NYRange)POP_Sentence_2nd).Range = reader.ReadInt32();
            ((NYRange)POP_Sentence_2nd).StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
        }

        /// <summary>
        /// Returns the total of the counts the writer methods report; pin entries here come from
        /// ChipSeries alone, whatever the format version.
        /// </summary>
        protected override long Write(RiffFileWriter writer)
        {
            // Starts the running size with the first set's Range values.
            long size = ChipSeriesFactory.StepTableTypes(ChipSeries).Sum(stepTableType => writer.WriteValue32(Range[stepTableType]));
            foreach (PinType pinType in ChipSeriesFactory.PinTypes(ChipSeries))
            {
                size += writer.WriteValue32(((NYRange)Pin_Sentence[pinType]).Range);
                size += writer.WriteValue8(StepTableTypeConverter.Convert(((NYRange)Pin_Sentence[pinType]).StepTableType));
            }
            size += writer.WriteValue32(((NYRange)POP_Sentence).Range);
            size += writer.WriteValue8(StepTableTypeConverter.Convert(((NYRange)POP_Sentence).StepTableType));
            size += ChipSeriesFactory.StepTableTypes(ChipSeries).Sum(stepTableType => writer.WriteValue32(Range_2nd[stepTableType]));
            foreach (PinType pinType in ChipSeriesFactory.PinTypes(ChipSeries))
            {
                size += writer.WriteValue32(((NYRange)Pin_Sentence_2nd[pinType]).Range);
                size += writer.WriteValue8(StepTableTypeConverter.Convert(((NYRange)Pin_Sentence_2nd[pinType]).StepTableType));
            }
            size += writer.WriteValue32(((NYRange)POP_Sentence_2nd).Range);
            size += writer.WriteValue8(StepTableTypeConverter.Convert(((NYRange)POP_Sentence_2nd).StepTableType));

            return size;
        }

        /// <summary>
        /// Appends to the base list in this order: ranges, pin ranges and pin step table types for
        /// the first set, then the same three groups for the second set, then the four POP values.
        /// This order differs from the file layout.
        /// </summary>
        protected override object[] ErrorObject
        {
            get
            {
                var errorObjects = base.ErrorObject.ToList();
                errorObjects.AddRange(ChipSeriesFactory.StepTableTypes(ChipSeries).Select(stepTableType => (object)Range[stepTableType]));
                errorObjects.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(pinType => (object)((NYRange)Pin_Sentence[pinType]).Range));
                errorObjects.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(pinType => (object)((NYRange)Pin_Sentence[pinType]).StepTableType));
                errorObjects.AddRange(ChipSeriesFactory.StepTableTypes(ChipSeries).Select(stepTableType => (object)Range_2nd[stepTableType]));
                errorObjects.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(pinType => (object)((NYRange)Pin_Sentence_2nd[pinType]).Range));
                errorObjects.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(pinType => (object)((NYRange)Pin_Sentence_2nd[pinType]).StepTableType));
                errorObjects.AddRange(new object[]
                {
                    ((NYRange)POP_Sentence).Range,
                    ((NYRange)POP_Sentence).StepTableType,
                    ((NYRange)POP_Sentence_2nd).Range,
                    ((NYRange)POP_Sentence_2nd).StepTableType,
                });

                return errorObjects.ToArray();
            }
        }

        /// <summary>
        /// Maps step table types to the bytes stored in the file and back again.
        /// </summary>
        private static class StepTableTypeConverter
        {
            private static StepTableType DEFAULT_VALUE => StepTableType.OKY1;

            /// <summary>
            /// A type missing from the table is written as OKY1's code, 1.
            /// </summary>
            internal static byte Convert(StepTableType value)
                => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];

            /// <summary>
            /// Any byte other than 1, 2 or 3, such as 0, reads back as OKY1.
            /// </summary>
            internal static StepTableType Convert(byte value)
            {
                // ContainsValue is checked first, then the table's three entries are scanned for
                // the key with that value.
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (KeyValuePair<StepTableType, byte> item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                }
                return DEFAULT_VALUE;
            }

            private static readonly Dictionary<StepTableType, byte> COLLECTION = new Dictionary<StepTableType, byte>()
            {
                { StepTableType.OKY1, 1 },
                { StepTableType.OKY2, 2 },
                { StepTableType.IO1, 3 },
            };
        }
    }

    /// <summary>
    /// Wraps a nyasm bin file info; its Load reads nothing, and its Write writes nothing and
    /// reports 0.
    /// </summary>
    internal class QuanenoRiffNY4BinFileInfo
        : absQuanenoRiffNyasmBinFileInfo
    {
        internal QuanenoRiffNY4BinFileInfo(NyasmBinFileInfo nyasmBinFileInfo) : base(nyasmBinFileInfo) { }

        internal QuanenoRiffNY4BinFileInfo(BinaryReader reader, RiffChunk infoChunk)
            : base(reader, infoChunk) { }

        protected override void Load(BinaryReader reader, RiffChunk infoChunk) { }

        protected override long Write(RiffFileWriter writer) => 0;
    }
}
