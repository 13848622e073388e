/*
 * Reads and writes the shared header of an NY3 "qspi" chunk: a format version, two ROM sizes and a
 * recommended IC name, followed by variant data that subclasses handle through Load and Write.
 * Every constructor first builds default tables for the chip series, then either copies values
 * from a file info or parses them from a chunk. Parsing reads the four header fields, then calls
 * Load with the version just read. Serialize writes the same fields in the same order before
 * calling Write.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal abstract class AbstractQuanenoRiffNY3BinFileBaseInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// BaseLoad replaces any read failure with this one FormatException, so callers see a
        /// single exception type rather than the underlying stream error.
        /// </summary>
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a ny3 base bin file format.");

        private AbstractQuanenoRiffNY3BinFileBaseInfo(ChipSeries chipSeries)
        {
            BaseInitialization(chipSeries);
        }

        /// <summary>
        /// Starts from the defaults built for the source's chip series, then replaces them with the
        /// source's header, POP, range and pin values.
        /// </summary>
        internal AbstractQuanenoRiffNY3BinFileBaseInfo(AbstractQuanenoRiffNY3BinFileInfo binFileInfo) : this(binFileInfo.ChipSeries)
        {
            this.BinFileBaseInfo = binFileInfo.BinFileBaseInfo;
            this.POP_Sentence = binFileInfo.POP_Sentence;
            this.POP_Sentence_2nd = binFileInfo.POP_Sentence_2nd;
            this.Range = binFileInfo.Range;
            this.Range_2nd = binFileInfo.Range_2nd;
            this.Pin_Sentence = binFileInfo.Pin_Sentence;
            this.Pin_Sentence_2nd = binFileInfo.Pin_Sentence_2nd;
        }

        internal AbstractQuanenoRiffNY3BinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries)
        : this(chipSeries)
        {
            BaseLoad(reader, infoChunk);
        }

        private void BaseLoad(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // バックアップ
                var pos = reader.BaseStream.Position;
                // Moves to the chunk's data; after a successful read the saved position is put
                // back, so the caller's reader is left where it was.
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // 共有データチャンクを読込む
                this.BinFileBaseInfo.QSpeechBinFileFormatVer = reader.ReadInt32();
                // These reads fix the layout: Int32 version, Int64, length-read string, Int64.
                // Serialize must write the fields in exactly this order.
                this.BinFileBaseInfo.UsedRom = reader.ReadInt64();
                this.BinFileBaseInfo.RecommendedIC = BinFiles.ReadString(reader);
                this.BinFileBaseInfo.RecommendedUsedRom = reader.ReadInt64();

                Load(reader, infoChunk, this.BinFileBaseInfo.QSpeechBinFileFormatVer);

                // chunk 終了を設定する
                infoChunk.EndChunk = true;

                // 元に戻す
                reader.BaseStream.Position = pos;
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                // Runs after success and after the catch alike, and rejects the load when
                // ErrorObject holds a null entry.
                if (ErrorObject.Any(obj => obj is null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        protected virtual object[] ErrorObject { get => new object[] { BinFileBaseInfo.QSpeechBinFileFormatVer, BinFileBaseInfo.UsedRom, BinFileBaseInfo.RecommendedIC, BinFileBaseInfo.RecommendedUsedRom }; }

        private void BaseInitialization(ChipSeries chipSeries)
        {
            Initialization(chipSeries);
        }

        protected abstract void Load(BinaryReader reader, RiffChunk infoChunk, int formatVersion);

        protected abstract long Write(RiffFileWriter writer);

        public virtual long Serialize(RiffFileWriter writer)
        {
            long size = 0;

            size += writer.WriteValue32(this.BinFileBaseInfo.QSpeechBinFileFormatVer);
            size += writer.WriteValue64(this.BinFileBaseInfo.UsedRom);
            size += writer.WriteString(this.BinFileBaseInfo.RecommendedIC);
            size += writer.WriteValue64(this.BinFileBaseInfo.RecommendedUsedRom);

            // Returns the sum of what each writer call returns plus the subclass's Write result.
            return size + Write(writer);
        }

        /// <summary>
        /// Called from the constructor, so an override runs before any derived constructor body.
        /// </summary>
        protected virtual void Initialization(ChipSeries chipSeries)
        {
            this.ChipSeries = chipSeries;

            this.BinFileBaseInfo = new();

            this.Range = new();
            this.Range_2nd = new();
            // Each step table type starts at -1, and each pin type below gets an empty NYRange, so
            // a lookup by type finds an entry even when nothing was loaded.
            foreach (var type in ChipSeriesFactory.StepTableTypes(this.ChipSeries))
            {
                this.Range.Add(type, -1);
                this.Range_2nd.Add(type, -1);
            }

            this.Pin_Sentence = new();
            this.Pin_Sentence_2nd = new();
            foreach (var type in ChipSeriesFactory.PinTypes(this.ChipSeries))
            {
                this.Pin_Sentence.Add(type, new NYRange());
                this.Pin_Sentence_2nd.Add(type, new NYRange());
            }

            this.POP_Sentence = new NYRange();
            this.POP_Sentence_2nd = new NYRange();
        }

        internal NY3BinFileBaseInfo BinFileBaseInfo { get; private set; }

        protected ChipSeries ChipSeries { get; private set; }

        internal IRange POP_Sentence { get; private set; }

        public IRange POP_Sentence_2nd { get; private set; }

        internal Dictionary<StepTableType, int> Range { get; private set; }

        internal Dictionary<StepTableType, int> Range_2nd { get; private set; }

        internal Dictionary<PinType, IRange> Pin_Sentence { get; private set; }

        internal Dictionary<PinType, IRange> Pin_Sentence_2nd { get; private set; }
    }
}
