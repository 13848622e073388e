/*
 * Loads and saves the NY3DB form of a bin file, which carries a second set of tables. The reading
 * constructor looks up "qspi", "vois", "muts", "senf" and "sens" by tag. qspi supplies the header
 * and both sets of range, pin and POP tables, and its format version goes to the voice and
 * sentence readers. "senf" fills Sentences and "sens" fills Sentences_2nd with the same reader
 * type. Serialize writes all five chunks in that order.
 */
using Quaneno.Core;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY3DBBinFileInfo : AbstractQuanenoRiffNY3BinFileInfo
    {
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a ny3db base bin file format.");

        internal QuanenoRiffNY3DBBinFileInfo(NY3DBBinFile binFile) : base(binFile)
        {
            // noop
        }

        internal QuanenoRiffNY3DBBinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries)
        {
            try
            {
                // バックアップ
                var pos = reader.BaseStream.Position;
                // The base constructor has already read from this reader, so the position is reset
                // here and restored after a successful read.
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // RIFF の qspi chunk を読込む。
                if (infoChunk.Chunks.TryGetChunk("qspi", out RiffChunk riffChunk))
                {
                    // Read first because the later readers take its format version; both the first
                    // and second range, pin and POP tables are taken from it.
                    QuanenoRiffNY3DBBinFileBaseInfo baseInfo = new(reader, riffChunk, chipSeries);

                    this.BinFileBaseInfo = baseInfo.BinFileBaseInfo;
                    this.Range = baseInfo.Range;
                    this.Range_2nd = baseInfo.Range_2nd;
                    this.Pin_Sentence = baseInfo.Pin_Sentence;
                    this.Pin_Sentence_2nd = baseInfo.Pin_Sentence_2nd;
                    this.POP_Sentence = baseInfo.POP_Sentence;
                    this.POP_Sentence_2nd = baseInfo.POP_Sentence_2nd;
                }

                // RIFF の vois chunk を読込む。
                if (infoChunk.Chunks.TryGetChunk("vois", out riffChunk))
                {
                    this.VoiceSections = new QuanenoRiffNY3VoiceSections(reader, riffChunk, this.BinFileBaseInfo.QSpeechBinFileFormatVer).VoiceSections;
                }

                // RIFF の muts chunk を読込む。
                if (infoChunk.Chunks.TryGetChunk("muts", out riffChunk))
                {
                    // The mute reader takes no format version, unlike the voice and sentence
                    // readers.
                    this.MuteSections = new QuanenoRiffMuteSections(reader, riffChunk).MuteSections;
                }

                // RIFF の senf chunk を読込む。
                if (infoChunk.Chunks.TryGetChunk("senf", out riffChunk))
                {
                    this.Sentences = new QuanenoRiffSentences(reader, riffChunk, chipSeries, this.BinFileBaseInfo.QSpeechBinFileFormatVer).StepTables;
                }

                // RIFF の sens chunk を読込む。
                if (infoChunk.Chunks.TryGetChunk("sens", out riffChunk))
                {
                    // Reuses the sentence reader on the "sens" chunk, with the same chip series
                    // and version, to fill the second sentence set.
                    this.Sentences_2nd = new QuanenoRiffSentences(reader, riffChunk, chipSeries, this.BinFileBaseInfo.QSpeechBinFileFormatVer).StepTables;
                }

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
                // Checked on success and after the catch; a null in any listed member ends the
                // load with this object's FormatException.
                if (new object[] { BinFileBaseInfo, VoiceSections, MuteSections, Sentences, Sentences_2nd }.Any(obj => obj is null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        public override long Serialize(RiffFileWriter writer)
        {
            // Operands run left to right, so the five chunks are written in reading order, and the
            // method returns the sum of the sizes WriteChunkBy reports.
            return writer.WriteChunkBy("qspi", new QuanenoRiffNY3DBBinFileBaseInfo(this)) +
                   writer.WriteChunkBy("vois", new QuanenoRiffNY3VoiceSections(this.VoiceSections)) +
                   writer.WriteChunkBy("muts", new QuanenoRiffMuteSections(this.MuteSections)) +
                   writer.WriteChunkBy("senf", new QuanenoRiffSentences(this.Sentences)) +
                   writer.WriteChunkBy("sens", new QuanenoRiffSentences(this.Sentences_2nd));
        }
    }
}
