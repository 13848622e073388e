/*
 * Reads and writes the CA variant's base-info block, which holds two sets of fields with the same
 * layout: a first set and a _2nd set. In each set the per-step-table ranges are bare Int32 values.
 * Every pin, POP, Jump and matrix sentence is stored as an Int32 range followed by one byte that
 * encodes its step table type. Load and Write walk the same fields in the same order, using the
 * factory lists for the chip series. The nested StepTableTypeConverter translates between the enum
 * and its stored byte in both directions. ErrorObject extends the base class's list with these
 * values.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY2CABinFileBaseInfo :
        AbstractQuanenoRiffNY2BinFileBaseInfo
    {
        #region Constructor
        public QuanenoRiffNY2CABinFileBaseInfo(
            QuanenoRiffNY2CABinFileInfo binFileInfo
            ) : base(binFileInfo)
        {
        }

        public QuanenoRiffNY2CABinFileBaseInfo(
            BinaryReader reader,
            RiffChunk infoChunk,
            ChipSeries chipSeries
            ) : base(reader, infoChunk, chipSeries)
        {
        }
        #endregion

        #region Public/Protected methods
        protected override void Load(
            BinaryReader reader,
            RiffChunk infoChunk
            )
        {
            // First set. The ranges keyed by step table type carry no type byte, unlike the
            // sentence entries below, and their order must mirror Write.
            foreach (StepTableType stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries))
                Range[stepTableType] = reader.ReadInt32();
            foreach (PinType pinType in ChipSeriesFactory.PinTypes(ChipSeries))
            {
                Pin_Sentence[pinType].Range = reader.ReadInt32();
                // The type byte is read right after its range and decoded leniently: any byte not
                // in the converter's table becomes OKY1 instead of raising an error.
                Pin_Sentence[pinType].StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
            }
            POP_Sentence.Range = reader.ReadInt32();
            POP_Sentence.StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
            Jump_Sentence.Range = reader.ReadInt32();
            Jump_Sentence.StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
            // The matrix sentence entries follow Jump, and their count is whatever the factory
            // list yields for the chip series.
            foreach (MatrixSentenceType matrixSentenceType in ChipSeriesFactory.MatrixSentenceTypes(ChipSeries))
            {
                Matrix_Sentence[matrixSentenceType].Range = reader.ReadInt32();
                Matrix_Sentence[matrixSentenceType].StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
            }

            // The second set repeats the same sequence into the _2nd fields. For a series with 2
            // step tables, 3 pins and 1 matrix type, each set takes 2×4 + (3+2+1)×5 = 38 bytes, so
            // both sets take 76.
            foreach (StepTableType stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries))
                Range_2nd[stepTableType] = reader.ReadInt32();
            foreach (PinType pinType in ChipSeriesFactory.PinTypes(ChipSeries))
            {
                Pin_Sentence_2nd[pinType].Range = reader.ReadInt32();
                Pin_Sentence_2nd[pinType].StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
            }
            POP_Sentence_2nd.Range = reader.ReadInt32();
            POP_Sentence_2nd.StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
            Jump_Sentence_2nd.Range = reader.ReadInt32();
            Jump_Sentence_2nd.StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
            foreach (MatrixSentenceType matrixSentenceType in ChipSeriesFactory.MatrixSentenceTypes(ChipSeries))
            {
                Matrix_Sentence_2nd[matrixSentenceType].Range = reader.ReadInt32();
                Matrix_Sentence_2nd[matrixSentenceType].StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
            }
        }

        protected override long Write(RiffFileWriter writer)
        {
            // Adds up the return value of every writer call. The step-table ranges use Sum, and
            // the sentence entries use explicit loops because each one writes two values.
            long totalWrite =
                ChipSeriesFactory.StepTableTypes(ChipSeries).Sum(
                (stepTableType) => writer.WriteValue32(Range[stepTableType])
                );
            foreach (PinType pinType in ChipSeriesFactory.PinTypes(ChipSeries))
            {
                totalWrite += writer.WriteValue32(Pin_Sentence[pinType].Range);
                // The type is encoded back to a byte. An enum value that is missing from the
                // converter's table is written as OKY1's byte.
                totalWrite += writer.WriteValue8(StepTableTypeConverter.Convert(Pin_Sentence[pinType].StepTableType));
            }
            totalWrite += writer.WriteValue32(POP_Sentence.Range);
            totalWrite += writer.WriteValue8(StepTableTypeConverter.Convert(POP_Sentence.StepTableType));
            totalWrite += writer.WriteValue32(Jump_Sentence.Range);
            totalWrite += writer.WriteValue8(StepTableTypeConverter.Convert(Jump_Sentence.StepTableType));
            foreach (MatrixSentenceType matrixSentenceType in ChipSeriesFactory.MatrixSentenceTypes(ChipSeries))
            {
                totalWrite += writer.WriteValue32(Matrix_Sentence[matrixSentenceType].Range);
                totalWrite += writer.WriteValue8(StepTableTypeConverter.Convert(Matrix_Sentence[matrixSentenceType].StepTableType));
            }

            // The second set is written in the same order as the first, and in the order Load
            // reads it.
            totalWrite += ChipSeriesFactory.StepTableTypes(ChipSeries).Sum(
                (stepTableType) => writer.WriteValue32(Range_2nd[stepTableType])
                );
            foreach (PinType pinType in ChipSeriesFactory.PinTypes(ChipSeries))
            {
                totalWrite += writer.WriteValue32(Pin_Sentence_2nd[pinType].Range);
                totalWrite += writer.WriteValue8(StepTableTypeConverter.Convert(Pin_Sentence_2nd[pinType].StepTableType));
            }
            totalWrite += writer.WriteValue32(POP_Sentence_2nd.Range);
            totalWrite += writer.WriteValue8(StepTableTypeConverter.Convert(POP_Sentence_2nd.StepTableType));
            totalWrite += writer.WriteValue32(Jump_Sentence_2nd.Range);
            totalWrite += writer.WriteValue8(StepTableTypeConverter.Convert(Jump_Sentence_2nd.StepTableType));
            foreach (MatrixSentenceType matrixSentenceType in ChipSeriesFactory.MatrixSentenceTypes(ChipSeries))
            {
                totalWrite += writer.WriteValue32(Matrix_Sentence_2nd[matrixSentenceType].Range);
                totalWrite += writer.WriteValue8(StepTableTypeConverter.Convert(Matrix_Sentence_2nd[matrixSentenceType].StepTableType));
            }

            return totalWrite;
        }
        #endregion

        #region Protected properties
        protected override object[] ErrorObject
        {
            get
            {
                // The values are added in an order of their own, not the file layout. For each
                // set: the step-table ranges, then all pin ranges followed by all pin types, then
                // all matrix ranges followed by all matrix types. The POP and Jump values of both
                // sets come last.
                var errorObject = base.ErrorObject.ToList();

                errorObject.AddRange(ChipSeriesFactory.StepTableTypes(ChipSeries).Select(
                    (stepTableType) => Range[stepTableType]
                    ).Cast<object>());

                errorObject.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(
                    (pinType) => Pin_Sentence[pinType].Range
                    ).Cast<object>());
                errorObject.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(
                    (pinType) => Pin_Sentence[pinType].StepTableType
                    ).Cast<object>());

                errorObject.AddRange(ChipSeriesFactory.MatrixSentenceTypes(ChipSeries).Select(
                    (matrixSentenceType) => Matrix_Sentence[matrixSentenceType].Range
                    ).Cast<object>());
                errorObject.AddRange(ChipSeriesFactory.MatrixSentenceTypes(ChipSeries).Select(
                    (matrixSentenceType) => Matrix_Sentence[matrixSentenceType].StepTableType
                    ).Cast<object>());

                errorObject.AddRange(ChipSeriesFactory.StepTableTypes(ChipSeries).Select(
                    (stepTableType) => Range_2nd[stepTableType]
                    ).Cast<object>());

                errorObject.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(
                    (pinType) => Pin_Sentence_2nd[pinType].Range
                    ).Cast<object>());
                errorObject.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(
                    (pinType) => Pin_Sentence_2nd[pinType].StepTableType
                    ).Cast<object>());

                errorObject.AddRange(ChipSeriesFactory.MatrixSentenceTypes(ChipSeries).Select(
                    (matrixSentenceType) => Matrix_Sentence_2nd[matrixSentenceType].Range
                    ).Cast<object>());
                errorObject.AddRange(ChipSeriesFactory.MatrixSentenceTypes(ChipSeries).Select(
                    (matrixSentenceType) => Matrix_Sentence_2nd[matrixSentenceType].StepTableType
                    ).Cast<object>());

                errorObject.AddRange(new object[]
                {
                    POP_Sentence.Range,
                    POP_Sentence.StepTableType,
                    POP_Sentence_2nd.Range,
                    POP_Sentence_2nd.StepTableType,
                    Jump_Sentence.Range,
                    Jump_Sentence.StepTableType,
                    Jump_Sentence_2nd.Range,
                    Jump_Sentence_2nd.StepTableType
                    });

                return errorObject.ToArray();
            }
        }
        #endregion

        #region Converter
        /// <summary>
        /// Maps StepTableType to its stored byte and back, and falls back to OKY1 in either
        /// direction for anything not in the table.
        /// </summary>
        private static class StepTableTypeConverter
        {
            /// <summary>
            /// This table is the single source of both mappings: OKY1 is 0x00 and OKY2 is 0x01.
            /// Adding an entry here extends both directions at once.
            /// </summary>
            private static readonly Dictionary<StepTableType, byte> COLLECTION = new Dictionary<StepTableType, byte>
                            {
                                { StepTableType.OKY1, 0x00 },
                                { StepTableType.OKY2, 0x01 }
                            };

            private static StepTableType DEFAULT_VALUE { get { return StepTableType.OKY1; } }
            #region Converter
            internal static byte Convert(StepTableType value)
            {
                // An unmapped enum value is swapped for DEFAULT_VALUE before the lookup, so the
                // indexer finds a key and such a value is stored as 0x00.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static StepTableType Convert(byte value)
            {
                // Reverse lookup by scanning the entries. For example, 0x01 yields OKY2, while
                // 0x05 skips this branch entirely.
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (KeyValuePair<StepTableType, byte> entry in COLLECTION)
                    {
                        if (entry.Value == value)
                            return entry.Key;
                    }
                }
                // Reached for any unmapped byte, so reading 0x05 and writing it back produces
                // 0x00; the original byte is not kept.
                return DEFAULT_VALUE;
            }
            #endregion
        }
        #endregion
    }
}
