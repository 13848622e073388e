/*
 * Loads and saves the NY3AC form of a bin file as RIFF sub-chunks. The reading constructor looks
 * up "qspi", "vois" and "senf" by tag inside the given chunk. It copies the header and the first
 * range, pin and POP tables from qspi and passes qspi's format version to the voice and sentence
 * readers. Serialize writes those three chunks back.
 */
using Quaneno.Core;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY3ACBinFileInfo : AbstractQuanenoRiffNY3BinFileInfo
    {
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a ny3ac base bin file format.");

        internal QuanenoRiffNY3ACBinFileInfo(NY3ACBinFile binFile) : base(binFile)
        {
            // noop
        }

        internal QuanenoRiffNY3ACBinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries)
        {
            try
            {
                // バックアップ
                var pos = reader.BaseStream.Position;
                // Resets the position after the base constructor's reads; the original position is
                // restored after a successful read.
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // RIFF の qspi chunk を読込む。
                if (infoChunk.Chunks.TryGetChunk("qspi", out RiffChunk riffChunk))
                {
                    // Read first because the vois and senf readers take its format version; the
                    // second-set tables are left untouched.
                    QuanenoRiffNY3ACBinFileBaseInfo baseInfo = new(reader, riffChunk, chipSeries);

                    this.BinFileBaseInfo = baseInfo.BinFileBaseInfo;
                    this.Range = baseInfo.Range;
                    this.Pin_Sentence = baseInfo.Pin_Sentence;
                    this.POP_Sentence = baseInfo.POP_Sentence;
                }

                // RIFF の vois chunk を読込む。
                if (infoChunk.Chunks.TryGetChunk("vois", out riffChunk))
                {
                    // A tag that is not found skips this step, and the member keeps its prior
                    // value for the check below.
                    this.VoiceSections = new QuanenoRiffNY3VoiceSections(reader, riffChunk, this.BinFileBaseInfo.QSpeechBinFileFormatVer).VoiceSections;
                }

                // RIFF の senf chunk を読込む。
                if (infoChunk.Chunks.TryGetChunk("senf", out riffChunk))
                {
                    this.Sentences = new QuanenoRiffSentences(reader, riffChunk, chipSeries, this.BinFileBaseInfo.QSpeechBinFileFormatVer).StepTables;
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
                // Checked after success and after the catch; any null listed member makes the load
                // throw the FormatException.
                if (new object[] { BinFileBaseInfo, VoiceSections, MuteSections, Sentences, Sentences_2nd }.Any(obj => obj is null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        public override long Serialize(RiffFileWriter writer)
        {
            // Written left to right as qspi, vois, then senf, and the method returns the sum of
            // the sizes WriteChunkBy reports.
            return writer.WriteChunkBy("qspi", new QuanenoRiffNY3ACBinFileBaseInfo(this)) +
                   writer.WriteChunkBy("vois", new QuanenoRiffNY3VoiceSections(this.VoiceSections)) +
                   writer.WriteChunkBy("senf", new QuanenoRiffSentences(this.Sentences));
        }
    }
}
