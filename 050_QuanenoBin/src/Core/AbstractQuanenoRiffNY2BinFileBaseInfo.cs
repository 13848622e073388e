/*
 * Reads and writes the fixed header of an NY2 bin info chunk and holds the range tables that
 * derived classes fill. Every constructor first runs the virtual Initialization, which builds the
 * Range, Pin_Sentence and Matrix_Sentence dictionaries with one entry per key the
 * ChipSeriesFactory returns for the chip series. The reading constructor then seeks to the chunk,
 * reads the version, the two ROM sizes and the voltage, passes the reader to the derived Load for
 * the rest, and restores the stream position. Serialize writes the same header in the same order
 * and then calls the derived Write. The copying constructor instead takes over the members of an
 * AbstractQuanenoRiffNY2BinFileInfo.
 */
using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Quaneno.Bin.Core
{
    internal abstract class AbstractQuanenoRiffNY2BinFileBaseInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// Called by BaseLoad right after the voltage byte, with the reader still inside the same
        /// chunk, to read the fields specific to the chip.
        /// </summary>
        protected abstract void Load(BinaryReader reader, RiffChunk infoChunk);

        /// <summary>
        /// Called last by Serialize; it has to write what Load reads, in the same order, so that a
        /// written file can be read back.
        /// </summary>
        protected abstract long Write(RiffFileWriter writer);

        /// <summary>
        /// One instance is rethrown for every failure in BaseLoad, so callers see the same
        /// FormatException whatever went wrong underneath.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a ny2 base bin file format.");

        internal NY2BinFileBaseInfo BinFileBaseInfo { get; private set; }

        protected ChipSeries ChipSeries { get; private set; }

        internal IRange POP_Sentence { get; private set; }

        public IRange POP_Sentence_2nd { get; private set; }

        /// <summary>
        /// Each step table type starts at -1 until a reader or the copying constructor replaces the
        /// dictionary.
        /// </summary>
        internal Dictionary<StepTableType, int> Range { get; private set; }

        internal Dictionary<StepTableType, int> Range_2nd { get; private set; }

        internal Dictionary<PinType, IRange> Pin_Sentence { get; private set; }

        internal Dictionary<PinType, IRange> Pin_Sentence_2nd { get; private set; }

        internal IRange Jump_Sentence { get; private set; }

        internal IRange Jump_Sentence_2nd { get; private set; }

        internal Dictionary<MatrixSentenceType, IRange> Matrix_Sentence { get; private set; }

        internal Dictionary<MatrixSentenceType, IRange> Matrix_Sentence_2nd { get; private set; }

        /// <summary>
        /// Private, so every public path goes through Initialization before it sets anything else.
        /// </summary>
        private AbstractQuanenoRiffNY2BinFileBaseInfo(ChipSeries chipSeries)
        {
            BaseInitialization(chipSeries);
        }

        /// <summary>
        /// Initialization runs first, and then each table is replaced by the one binFileInfo holds,
        /// so the tables built by Initialization are discarded.
        /// </summary>
        internal AbstractQuanenoRiffNY2BinFileBaseInfo(AbstractQuanenoRiffNY2BinFileInfo binFileInfo) : this(binFileInfo.ChipSeries)
        {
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
        /// The header is read after Initialization, so Load can rely on the dictionaries already
        /// holding every key of the chip series.
        /// </summary>
        internal AbstractQuanenoRiffNY2BinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : this(chipSeries)
        {
            this.BaseLoad(reader, infoChunk);
        }

        private void BaseLoad(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // Saved here and restored at the end, so the caller's read position does not
                // change.
                var position = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                // The layout is a 4-byte version, two 8-byte ROM sizes and one voltage byte, which
                // makes 21 bytes before Load starts. Serialize must keep this order.
                this.BinFileBaseInfo.QToneBinFileFormatVer = reader.ReadInt32();
                this.BinFileBaseInfo.UsedRom = reader.ReadInt64();
                this.BinFileBaseInfo.RecommendedUsedRom = reader.ReadInt64();
                // A byte outside the mapping becomes V30 and does not fail the read.
                this.BinFileBaseInfo.Voltage = VoltageConverter.Convert(reader.ReadByte());

                this.Load(reader, infoChunk);

                // Set only when the header and Load both finished without an exception.
                infoChunk.EndChunk = true;

                reader.BaseStream.Position = position;
            }
            catch
            {
                // Any exception, including reading past the end of the stream, is replaced by the
                // shared FormatException.
                throw this.ErrorMessageException;
            }
            finally
            {
                // Runs after both success and failure. Overrides of ErrorObject decide which extra
                // values are checked here.
                if (this.ErrorObject.Any(obj => obj == null)) throw this.ErrorMessageException;
            }
        }

        /// <summary>
        /// The values that BaseLoad checks for null once reading ends. Derived classes can return a
        /// longer array.
        /// </summary>
        protected virtual object[] ErrorObject => new object[]
        {
            this.BinFileBaseInfo.QToneBinFileFormatVer, this.BinFileBaseInfo.UsedRom
            , this.BinFileBaseInfo.RecommendedUsedRom, this.BinFileBaseInfo.Voltage
        };

        private void BaseInitialization(ChipSeries chipSeries)
        {
            this.Initialization(chipSeries);
        }

        /// <summary>
        /// Returns the sum of what each writer call reports, plus the result of the derived Write.
        /// </summary>
        public virtual long Serialize(RiffFileWriter writer)
        {
            return 0
                + writer.WriteValue32(this.BinFileBaseInfo.QToneBinFileFormatVer)
                + writer.WriteValue64(this.BinFileBaseInfo.UsedRom)
                + writer.WriteValue64(this.BinFileBaseInfo.RecommendedUsedRom)
                + writer.WriteValue8(VoltageConverter.Convert(this.BinFileBaseInfo.Voltage))
                + this.Write(writer)
                ;
        }

        /// <summary>
        /// Virtual and called from the constructor chain, so an override runs before the derived
        /// class's own constructor body.
        /// </summary>
        protected virtual void Initialization(ChipSeries chipSeries)
        {
            this.ChipSeries = chipSeries;
            this.BinFileBaseInfo = new NY2BinFileBaseInfo();
            this.Range = new Dictionary<StepTableType, int>();
            this.Range_2nd = new Dictionary<StepTableType, int>();

            // The keys come from the chip series, so a series with no step table types leaves both
            // Range dictionaries empty.
            foreach (var type in Factory.ChipSeriesFactory.StepTableTypes(this.ChipSeries))
            {
                this.Range.Add(type, -1);
                this.Range_2nd.Add(type, -1);
            }

            this.Pin_Sentence = new Dictionary<PinType, IRange>();
            this.Pin_Sentence_2nd = new Dictionary<PinType, IRange>();

            // Both pin tables get their own NYRange per key, so changing one set does not change
            // the other.
            foreach (var type in Factory.ChipSeriesFactory.PinTypes(this.ChipSeries))
            {
                this.Pin_Sentence.Add(type, new NYRange());
                this.Pin_Sentence_2nd.Add(type, new NYRange());
            }

            this.POP_Sentence = new NYRange();
            this.POP_Sentence_2nd = new NYRange();

            this.Jump_Sentence = new NYRange();
            this.Jump_Sentence_2nd = new NYRange();

            this.Matrix_Sentence = new Dictionary<MatrixSentenceType, IRange>();
            this.Matrix_Sentence_2nd = new Dictionary<MatrixSentenceType, IRange>();

            foreach (var type in Factory.ChipSeriesFactory.MatrixSentenceTypes(this.ChipSeries))
            {
                this.Matrix_Sentence.Add(type, new NYRange());
                this.Matrix_Sentence_2nd.Add(type, new NYRange());
            }
        }

        /// <summary>
        /// Maps VoltageType to its stored byte in both directions. For example, V45 is written as
        /// 69 and a read 69 becomes V45, while a read 5 or an unmapped enum value falls back to V30
        /// and byte 48.
        /// </summary>
        private static class VoltageConverter
        {
            private static readonly Dictionary<VoltageType, byte> COLLECTION = new Dictionary<VoltageType, byte>()
            {
                { VoltageType.V15, 21 }, { VoltageType.V30, 48 }, { VoltageType.V45, 69 }
            };

            private static VoltageType DEFAULT_VALUE => VoltageType.V30;

            internal static byte Convert(VoltageType value)
            {
                // Unmapped values are looked up under DEFAULT_VALUE, which is a key of COLLECTION,
                // so this lookup cannot throw KeyNotFoundException.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static VoltageType Convert(byte value)
            {
                // The three stored bytes are distinct, so the linear search below finds at most
                // one key.
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var item in COLLECTION)
                    {
                        if (item.Value == value) return item.Key;
                    }
                }
                return DEFAULT_VALUE;
            }
        }
    }
}
