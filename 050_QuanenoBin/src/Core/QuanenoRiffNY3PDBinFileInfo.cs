/*
 * Loads and saves the info chunk of an NY3PD bin file as four sub-chunks: qspi base information,
 * vois voice sections, muts mute sections and senf sentences. The reader constructor seeks to the
 * info chunk, reads each sub-chunk that is present and restores the stream position, throwing if
 * any checked member is still null afterwards. Serialize writes the four chunks in that order and
 * returns the sum of the writer's results.
 */
using System;
using System.IO;
using System.Linq;

using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// リリース書式のバイナリ情報
	/// </summary>
	internal class QuanenoRiffNY3PDBinFileInfo : AbstractQuanenoRiffNY3BinFileInfo
	{
		private readonly FormatException ErrorMessageException = new FormatException("not a ny3pd base bin file format.");

		internal QuanenoRiffNY3PDBinFileInfo(NY3PDBinFile binFile) : base(binFile) { }
		internal QuanenoRiffNY3PDBinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries)
		{
			try
			{
				long backupPosition = reader.BaseStream.Position;
				// Sub-chunks are read from the info chunk's own start, so the caller's position is
				// saved first and put back at the end.
				reader.BaseStream.Position = infoChunk.StreamPosition;

				// 基本情報
				if (infoChunk.Chunks.TryGetChunk("qspi", out var chunkQSPI))
				{
					// qspi must be read before vois and senf, because those readers take the
					// format version from BinFileBaseInfo.
					var baseInfo = new QuanenoRiffNY3PDBinFileBaseInfo(reader, chunkQSPI, chipSeries);
					// The second-set members are copied along with the primary ones, so all of
					// them come from the same qspi read.
					BinFileBaseInfo = baseInfo.BinFileBaseInfo;
					Range = baseInfo.Range;
					Range_2nd = baseInfo.Range_2nd;
					Pin_Sentence = baseInfo.Pin_Sentence;
					Pin_Sentence_2nd = baseInfo.Pin_Sentence_2nd;
					POP_Sentence = baseInfo.POP_Sentence;
					POP_Sentence_2nd = baseInfo.POP_Sentence_2nd;
				}

				// 音声セクション
				if (infoChunk.Chunks.TryGetChunk("vois", out var chunkVOIS)) VoiceSections = new QuanenoRiffNY3VoiceSections(reader, chunkVOIS, BinFileBaseInfo.QSpeechBinFileFormatVer).VoiceSections;

				// ミュートセクション
				if (infoChunk.Chunks.TryGetChunk("muts", out var chunkMUTS)) MuteSections = new QuanenoRiffMuteSections(reader, chunkMUTS).MuteSections;

				// センテンス
				if (infoChunk.Chunks.TryGetChunk("senf", out var chunkSENF)) Sentences = new QuanenoRiffSentences(reader, chunkSENF, chipSeries, BinFileBaseInfo.QSpeechBinFileFormatVer).StepTables;

				infoChunk.EndChunk = true; // infoチャンクはここまで
				reader.BaseStream.Position = backupPosition;
			}
			catch
			{
				// Any failure while reading is reported as this format error.
				throw ErrorMessageException;
			}
			finally
			{
				// オブジェクトが空の場合
				if (new object[] { BinFileBaseInfo, VoiceSections, MuteSections, Sentences, }.Any(obj => obj == null)) throw ErrorMessageException;
			}
		}

		public override long Serialize(RiffFileWriter writer)
		{
			return writer.WriteChunkBy("qspi", new QuanenoRiffNY3PDBinFileBaseInfo(this))
				 + writer.WriteChunkBy("vois", new QuanenoRiffNY3VoiceSections(VoiceSections))
				 + writer.WriteChunkBy("muts", new QuanenoRiffMuteSections(MuteSections))
				 + writer.WriteChunkBy("senf", new QuanenoRiffSentences(Sentences))
			;
		}
	}
}
