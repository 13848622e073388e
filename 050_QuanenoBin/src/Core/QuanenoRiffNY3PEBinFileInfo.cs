/*
 * Loads and saves the info chunk of an NY3PE bin file, made of qspi base information, vois voice
 * sections, muts mute sections and senf sentences. The reader constructor seeks to the info chunk,
 * reads every sub-chunk it finds, marks the chunk as finished and restores the stream position.
 * After that, it throws if any of the checked members is still null. Serialize writes the four
 * chunks back in that same order.
 */
using System;
using System.IO;
using System.Linq;

using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// 標準書式のバイナリ情報
	/// </summary>
	internal class QuanenoRiffNY3PEBinFileInfo : AbstractQuanenoRiffNY3BinFileInfo
	{
		private readonly FormatException ErrorMessageException = new FormatException("not a ny3pe base bin file format.");

		internal QuanenoRiffNY3PEBinFileInfo(NY3PEBinFile binFile) : base(binFile) { }
		internal QuanenoRiffNY3PEBinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries)
		{
			try
			{
				long backupPosition = reader.BaseStream.Position;
				// Sub-chunk reading starts from the info chunk's own position; the saved position
				// is restored afterwards.
				reader.BaseStream.Position = infoChunk.StreamPosition;

				// 基本情報
				if (infoChunk.Chunks.TryGetChunk("qspi", out var chunkQSPI))
				{
					// qspi is read first because the vois and senf readers take their format
					// version from BinFileBaseInfo.
					var baseInfo = new QuanenoRiffNY3PEBinFileBaseInfo(reader, chunkQSPI, chipSeries);
					BinFileBaseInfo = baseInfo.BinFileBaseInfo;
					Range = baseInfo.Range;
					// Only the primary Range, Pin_Sentence and POP_Sentence are copied from the
					// base info here.
					Pin_Sentence = baseInfo.Pin_Sentence;
					POP_Sentence = baseInfo.POP_Sentence;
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
				// Any exception during reading is replaced by this object's format error.
				throw ErrorMessageException;
			}
			finally
			{
				// オブジェクトが空の場合
				if (new object[] { BinFileBaseInfo, VoiceSections, MuteSections, Sentences, Sentences_2nd }.Any(obj => obj == null)) throw ErrorMessageException;
			}
		}

		public override long Serialize(RiffFileWriter writer)
		{
			return writer.WriteChunkBy("qspi", new QuanenoRiffNY3PEBinFileBaseInfo(this))
				 + writer.WriteChunkBy("vois", new QuanenoRiffNY3VoiceSections(VoiceSections))
				 + writer.WriteChunkBy("muts", new QuanenoRiffMuteSections(MuteSections))
				 + writer.WriteChunkBy("senf", new QuanenoRiffSentences(Sentences))
			;
		}
	}
}
