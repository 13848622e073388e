/*
 * Loads and saves the NY1BA variant of the file info, which carries a first and a second set of
 * everything. "slii" holds the header with both sets of ranges, pin ranges and POP ranges, and
 * "sigs" holds the signal sections. "senf" and "sens" hold the first and second step tables.
 * Chunks absent from the file leave the base constructor's empty collections. Both step sets are
 * linked back to the shared signal sections by index once all chunks are read.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
	internal class QuanenoRiffNY1BABinFileInfo : AbstractQuanenoRiffNY1BinFileInfo
	{
		private readonly FormatException ErrorMessageException = new FormatException("not a ny1ba base bin file format.");
		internal QuanenoRiffNY1BABinFileInfo(NY1BinFile binFile) : base(binFile) { }
		internal QuanenoRiffNY1BABinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries) {
			try {
				var position = reader.BaseStream.Position;
				reader.BaseStream.Position = infoChunk.StreamPosition;
				// The header comes first because the "sigs", "senf" and "sens" readers all take
				// its format version.
				if (infoChunk.Chunks.TryGetChunk("slii", out var chunk)) {
					var binFileBaseInfo = new QuanenoRiffNY1BABinFileBaseInfo(reader, chunk, chipSeries);
					BinFileBaseInfo = binFileBaseInfo.BinFileBaseInfo;
					Range = binFileBaseInfo.Range;
					Range_2nd = binFileBaseInfo.Range_2nd;
					Pin_Sentence = binFileBaseInfo.Pin_Sentence;
					Pin_Sentence_2nd = binFileBaseInfo.Pin_Sentence_2nd;
					POP_Sentence = binFileBaseInfo.POP_Sentence;
					POP_Sentence_2nd = binFileBaseInfo.POP_Sentence_2nd;
				}
				if (infoChunk.Chunks.TryGetChunk("sigs", out chunk)) {
					SignalSections = new QuanenoRiffSignalSections(reader, chunk, BinFileBaseInfo.NorriTecBinFileFormatVer).SignalSections;
				}
				if (infoChunk.Chunks.TryGetChunk("senf", out chunk)) {
					Sentences = new QuanenoRiffSentences(reader, chunk, chipSeries, BinFileBaseInfo.NorriTecBinFileFormatVer).StepTables;
				}
				if (infoChunk.Chunks.TryGetChunk("sens", out chunk)) {
					Sentences_2nd = new QuanenoRiffSentences(reader, chunk, chipSeries, BinFileBaseInfo.NorriTecBinFileFormatVer).StepTables;
				}
				if (Sentences != null && SignalSections != null) {
					foreach (var step in Sentences.SelectMany(sentence => sentence.Value.Cast<NY1BaseStep>(), (sentence, step) => step)) {
						step.SectionName = SignalSections[step.SectionIndex].FileName;
						step.PlayTime = SignalSections[step.SectionIndex].PlayTime;
						step.SectionType = SignalSections[step.SectionIndex].SectionType;
					}
				}
				// Second-set steps index into the same SignalSections list as the first set, so a
				// step with SectionIndex 0 takes the first section's file name, play time and
				// section type in either set.
				if (Sentences_2nd != null && SignalSections != null) {
					foreach (var step in Sentences_2nd.SelectMany(sentence => sentence.Value.Cast<NY1BaseStep>(), (sentence, step) => step)) {
						step.SectionName = SignalSections[step.SectionIndex].FileName;
						step.PlayTime = SignalSections[step.SectionIndex].PlayTime;
						step.SectionType = SignalSections[step.SectionIndex].SectionType;
					}
				}
				infoChunk.EndChunk = true;
				reader.BaseStream.Position = position;
			} catch {
				throw ErrorMessageException;
			} finally {
				if (new object[] {
					BinFileBaseInfo,
					SignalSections,
					Sentences,
					Sentences_2nd,
				}.Any(obj => null == obj)) {
					throw ErrorMessageException;
				}
			}
		}
		/// <summary>
		/// Writes all four chunks, including "sens" even when the second step tables are empty.
		/// </summary>
		public override long Serialize(RiffFileWriter writer) => 0L +
			writer.WriteChunkBy("slii", new QuanenoRiffNY1BABinFileBaseInfo(this)) +
			writer.WriteChunkBy("sigs", new QuanenoRiffSignalSections(SignalSections)) +
			writer.WriteChunkBy("senf", new QuanenoRiffSentences(Sentences)) +
			writer.WriteChunkBy("sens", new QuanenoRiffSentences(Sentences_2nd));
	}
}
