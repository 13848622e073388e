/*
 * Reads and writes the base-info chunk of an NY3 bin file: an Int32 format version, an Int64 ROM
 * size, a recommended IC string, and a second Int64 ROM size. The abstract Load and Write handle
 * the data after these four fields. Every constructor runs Initialization first through the
 * private constructor to build the range and pin tables for the chip series. The object then
 * either takes those tables by reference from an absQuanenoRiffNY3BinFileInfo or parses a chunk.
 * Unlike the NY2 version there is no voltage byte, no jump or matrix tables, and Load receives the
 * format version just read.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Factory;
    using Quaneno.Bin.Utils;
    using Quaneno.Core;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.IO;

    internal abstract class absQuanenoRiffNY3BinFileBaseInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// The same instance is thrown for every load failure, so the underlying cause is not
        /// passed on.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a ny3 base bin file format.");

        /// <summary>
        /// Initialization is virtual and is called during base construction, before any derived
        /// constructor body runs.
        /// </summary>
        private absQuanenoRiffNY3BinFileBaseInfo(ChipSeries chipSeries) => this.BaseInitialization(chipSeries);

        internal absQuanenoRiffNY3BinFileBaseInfo(absQuanenoRiffNY3BinFileInfo binFileInfo)
        : this(binFileInfo.ChipSeries)
        {
            // These replace the freshly built tables with the source object's collections, so both
            // objects share them.
            this.BinFileBaseInfo = binFileInfo.BinFileBaseInfo;

            this.POP_Sentence = binFileInfo.POP_Sentence;
            this.POP_Sentence_2nd = binFileInfo.POP_Sentence_2nd;

            this.Range = binFileInfo.Range;
            this.Range_2nd = binFileInfo.Range_2nd;

            this.Pin_Sentence = binFileInfo.Pin_Sentence;
            this.Pin_Sentence_2nd = binFileInfo.Pin_Sentence_2nd;
        }

        internal absQuanenoRiffNY3BinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries)
        : this(chipSeries)
        => this.BaseLoad(reader, infoChunk);

        private void BaseLoad(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // Saved so the caller's read position comes back after the chunk is parsed on the
                // success path.
                var posBackup = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                this.BinFileBaseInfo.QSpeechBinFileFormatVer = reader.ReadInt32();
                this.BinFileBaseInfo.UsedRom = reader.ReadInt64();
                // The string is read with BinFiles.ReadString, so its encoding must match
                // writer.WriteString in Serialize.
                this.BinFileBaseInfo.RecommendedIC = BinFiles.ReadString(reader);
                this.BinFileBaseInfo.RecommendedUsedRom = reader.ReadInt64();

                // Passing the version lets a subclass choose its layout for the remaining fields.
                this.Load(reader, infoChunk, this.BinFileBaseInfo.QSpeechBinFileFormatVer);

                // Flags the chunk as consumed for the caller.
                infoChunk.EndChunk = true;

                reader.BaseStream.Position = posBackup;
            }
            catch
            {
                // Any exception from the reads or the subclass's Load becomes the format
                // exception.
                throw this.ErrorMessageException;
            }
            finally
            {
                // Runs on success and failure, and uses ErrorObject so subclasses can add their
                // own fields to the check.
                if (this.ErrorObject.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// RecommendedIC is the only reference-typed entry in the base set, and overrides append
        /// subclass fields.
        /// </summary>
        protected virtual Object[] ErrorObject
        => new Object[] {
            this.BinFileBaseInfo.QSpeechBinFileFormatVer
            , this.BinFileBaseInfo.UsedRom
            , this.BinFileBaseInfo.RecommendedIC
            , this.BinFileBaseInfo.RecommendedUsedRom
        };

        private void BaseInitialization(ChipSeries chipSeries)
        => this.Initialization(chipSeries);

        /// <summary>
        /// The stream is positioned just after RecommendedUsedRom, whose offset depends on the
        /// length of the IC string.
        /// </summary>
        protected abstract void Load(BinaryReader reader, RiffChunk infoChunk, Int32 formatVersion);

        /// <summary>
        /// Writes in exactly the order BaseLoad reads and returns the sum of each call's count,
        /// including the subclass's Write.
        /// </summary>
        public virtual long Serialize(RiffFileWriter writer)
        => 0L
        + writer.WriteValue32(this.BinFileBaseInfo.QSpeechBinFileFormatVer)
        + writer.WriteValue64(this.BinFileBaseInfo.UsedRom)
        + writer.WriteString(this.BinFileBaseInfo.RecommendedIC)
        + writer.WriteValue64(this.BinFileBaseInfo.RecommendedUsedRom)
        + this.Write(writer);

        protected abstract long Write(RiffFileWriter writer);

        /// <summary>
        /// Range entries start at -1 for each step table type of the chip series, and pin tables
        /// get one empty NYRange per pin type.
        /// </summary>
        protected virtual void Initialization(ChipSeries chipSeries)
        {
            this.ChipSeries = chipSeries;
            
            this.BinFileBaseInfo = new NY3BinFileBaseInfo();

            this.Range = new Dictionary<StepTableType, Int32>();
            this.Range_2nd = new Dictionary<StepTableType, Int32>();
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
        }

        internal NY3BinFileBaseInfo BinFileBaseInfo { get; private set; }

        protected ChipSeries ChipSeries { get; private set; }

        internal IRange POP_Sentence { get; private set; }

        public IRange POP_Sentence_2nd { get; private set; }

        internal Dictionary<StepTableType, Int32> Range { get; private set; }

        internal Dictionary<StepTableType, Int32> Range_2nd { get; private set; }

        internal Dictionary<PinType, IRange> Pin_Sentence { get; private set; }

        internal Dictionary<PinType, IRange> Pin_Sentence_2nd { get; private set; }
    }
}
