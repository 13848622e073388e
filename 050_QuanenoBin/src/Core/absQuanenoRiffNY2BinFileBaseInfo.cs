/*
 * Reads and writes the base-info chunk of an NY2 bin file. The chunk holds an Int32 format
 * version, two Int64 ROM sizes and one voltage byte, and the abstract Load and Write methods
 * handle the data that follows them. Every constructor first goes through the private constructor,
 * which runs Initialization to build per-chip-series tables. After that the object either takes
 * the tables from an absQuanenoRiffNY2BinFileInfo or parses them from a chunk. Loading seeks to
 * the chunk, reads the fields, marks the chunk ended and restores the stream position. Serialize
 * writes the same fields in the same order.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Factory;
    using Quaneno.Core;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.IO;

    internal abstract class absQuanenoRiffNY2BinFileBaseInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// One shared instance is thrown for every read failure, so the original exception and its
        /// stack detail are not passed on.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a ny2 base bin file format.");

        /// <summary>
        /// Initialization is virtual and runs here, inside base construction, so an override runs
        /// before the derived class's constructor body.
        /// </summary>
        private absQuanenoRiffNY2BinFileBaseInfo(ChipSeries chipSeries) => this.BaseInitialization(chipSeries);

        internal absQuanenoRiffNY2BinFileBaseInfo(absQuanenoRiffNY2BinFileInfo binFileInfo)
        : this(binFileInfo.ChipSeries)
        {
            // The tables just built by Initialization are replaced by references to the source
            // object's collections, so changes made through either object affect both.
            this.BinFileBaseInfo = binFileInfo.BinFileBaseInfo;

            this.POP_Sentence = binFileInfo.POP_Sentence;
            this.POP_Sentence_2nd = binFileInfo.POP_Sentence_2nd;

            this.Range = binFileInfo.Range;
            this.Range_2nd = binFileInfo.Range_2nd;

            this.Pin_Sentence = binFileInfo.Pin_Sentence;
            this.Pin_Sentence_2nd = binFileInfo.Pin_Sentence_2nd;

            this.Jump_Sentence = binFileInfo.Jump_Sentence;
            this.Jump_Sentence_2nd = binFileInfo.Jump_Sentence_2nd;

            this.Matrix_Sentence = binFileInfo.Matrix_Sentence;
            this.Matrix_Sentence_2nd = binFileInfo.Matrix_Sentence_2nd;
        }

        /// <summary>
        /// Runs Initialization before BaseLoad, so the dictionaries exist when the subclass's Load
        /// fills them.
        /// </summary>
        internal absQuanenoRiffNY2BinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries)
        : this(chipSeries)
        => this.BaseLoad(reader, infoChunk);

        private void BaseLoad(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // The reader's current position is saved so the caller can keep reading from where
                // it was once this chunk is parsed.
                var posBackup = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                this.BinFileBaseInfo.QToneBinFileFormatVer = reader.ReadInt32();
                this.BinFileBaseInfo.UsedRom = reader.ReadInt64();
                this.BinFileBaseInfo.RecommendedUsedRom = reader.ReadInt64();
                // An unrecognised byte becomes V30, for example 0 gives V30, so loading never
                // fails because of the voltage.
                this.BinFileBaseInfo.Voltage = VoltageConverter.Convert(reader.ReadByte());

                // At this point the stream sits 21 bytes past the chunk start (4 + 8 + 8 + 1), and
                // the subclass reads its data from there.
                this.Load(reader, infoChunk);

                // Marks the chunk as consumed for the caller.
                infoChunk.EndChunk = true;

                reader.BaseStream.Position = posBackup;
            }
            catch
            {
                // Any exception from the reads or from the subclass's Load, such as running out of
                // stream, is turned into the format exception.
                throw this.ErrorMessageException;
            }
            finally
            {
                // This check runs after both success and failure, and subclasses can widen it by
                // overriding ErrorObject.
                if (this.ErrorObject.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// Values listed here are checked for null after loading, and overrides add their own
        /// fields to the array.
        /// </summary>
        protected virtual Object[] ErrorObject
        => new Object[] {
            this.BinFileBaseInfo.QToneBinFileFormatVer
            , this.BinFileBaseInfo.UsedRom
            , this.BinFileBaseInfo.RecommendedUsedRom
            , this.BinFileBaseInfo.Voltage
        };

        private void BaseInitialization(ChipSeries chipSeries)
        => this.Initialization(chipSeries);

        protected abstract void Load(BinaryReader reader, RiffChunk infoChunk);

        /// <summary>
        /// Returns the sum of the counts from each write call, and the field order must match
        /// BaseLoad so a written chunk can be read back.
        /// </summary>
        public virtual long Serialize(RiffFileWriter writer)
        => 0L
        + writer.WriteValue32(this.BinFileBaseInfo.QToneBinFileFormatVer)
        + writer.WriteValue64(this.BinFileBaseInfo.UsedRom)
        + writer.WriteValue64(this.BinFileBaseInfo.RecommendedUsedRom)
        + writer.WriteValue8(VoltageConverter.Convert(this.BinFileBaseInfo.Voltage))
        + this.Write(writer);

        protected abstract long Write(RiffFileWriter writer);

        /// <summary>
        /// Range entries start at -1 for each step table type of the chip series, while pin and
        /// matrix tables get one empty NYRange per type; POP and Jump get a single NYRange each.
        /// </summary>
        protected virtual void Initialization(ChipSeries chipSeries)
        {
            this.ChipSeries = chipSeries;

            this.BinFileBaseInfo = new NY2BinFileBaseInfo();

            this.Range = new Dictionary<StepTableType, int>();
            this.Range_2nd = new Dictionary<StepTableType, int>();
            foreach (var item in ChipSeriesFactory.StepTableTypes(this.ChipSeries))
            {
                this.Range.Add(item, -1);
                this.Range_2nd.Add(item, -1);
            }

            this.Pin_Sentence = new Dictionary<PinType, IRange>();
            this.Pin_Sentence_2nd = new Dictionary<PinType, IRange>();
            foreach (var item in ChipSeriesFactory.PinTypes(this.ChipSeries))
            {
                this.Pin_Sentence.Add(item, new NYRange());
                this.Pin_Sentence_2nd.Add(item, new NYRange());
            }

            this.POP_Sentence = new NYRange();
            this.POP_Sentence_2nd = new NYRange();
            
            this.Jump_Sentence = new NYRange();
            this.Jump_Sentence_2nd = new NYRange();

            this.Matrix_Sentence = new Dictionary<MatrixSentenceType, IRange>();
            this.Matrix_Sentence_2nd = new Dictionary<MatrixSentenceType, IRange>();
            foreach (var item in ChipSeriesFactory.MatrixSentenceTypes(this.ChipSeries))
            {
                this.Matrix_Sentence.Add(item, new NYRange());
                this.Matrix_Sentence_2nd.Add(item, new NYRange());
            }
        }

        internal NY2BinFileBaseInfo BinFileBaseInfo { get; private set; }

        protected ChipSeries ChipSeries { get; private set; }

        internal IRange POP_Sentence { get; private set; }

        public IRange POP_Sentence_2nd { get; private set; }

        internal Dictionary<StepTableType, int> Range { get; private set; }

        internal Dictionary<StepTableType, int> Range_2nd { get; private set; }

        internal Dictionary<PinType, IRange> Pin_Sentence { get; private set; }

        internal Dictionary<PinType, IRange> Pin_Sentence_2nd { get; private set; }

        internal IRange Jump_Sentence { get; private set; }

        internal IRange Jump_Sentence_2nd { get; private set; }

        internal Dictionary<MatrixSentenceType, IRange> Matrix_Sentence { get; private set; }

        internal Dictionary<MatrixSentenceType, IRange> Matrix_Sentence_2nd { get; private set; }

        /// <summary>
        /// Maps between VoltageType and its stored byte in both directions, with V30 as the
        /// fallback for unknown input.
        /// </summary>
        private static class VoltageConverter
        {
            private static readonly Dictionary<VoltageType, byte> COLLECTION
            = new Dictionary<VoltageType, byte>
            {
                { VoltageType.V15, 21 },
                { VoltageType.V30, 48 },
                { VoltageType.V45, 69 },
            };

            private static VoltageType DEFAULT_VALUE => VoltageType.V30;

            /// <summary>
            /// An enum value missing from the table is written as V30's byte, 48.
            /// </summary>
            internal static byte Convert(VoltageType value)
            => VoltageConverter.COLLECTION[VoltageConverter.COLLECTION.ContainsKey(value) ? value : VoltageConverter.DEFAULT_VALUE];

            /// <summary>
            /// A byte of 69 loads as V45, while an unlisted byte such as 0 falls back to V30.
            /// </summary>
            internal static VoltageType Convert(byte value)
            => VoltageConverter.COLLECTION.ContainsValue(value)
            ? (VoltageConverter.COLLECTION.Any(item => item.Value == value) ? VoltageConverter.COLLECTION.First(item => item.Value == value).Key : VoltageConverter.DEFAULT_VALUE)
            : VoltageConverter.DEFAULT_VALUE;
        }
    }
}
