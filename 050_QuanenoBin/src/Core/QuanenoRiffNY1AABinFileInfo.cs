/*
 * Loads and saves the NY1AA variant of the file info as three RIFF sub-chunks: "slii" for the
 * header and first-set ranges, "sigs" for signal sections and "senf" for the first step tables. A
 * missing chunk leaves the empty collection created by the base constructor in place. After
 * loading, each step is given the name, play time and section type of the signal section it points
 * to.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
	internal class QuanenoRiffNY1AABinFileInfo : AbstractQuanenoRiffNY1BinFileInfo
	{
		private readonly FormatException ErrorMessageException = new FormatException("not a ny1aa base bin file format.");
		internal QuanenoRiffNY1AABinFileInfo(NY1BinFile binFile) : base(binFile) { }
		internal QuanenoRiffNY1AABinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries) {
			try {
				var position = reader.BaseStream.Position;
				reader.BaseStream.Position = infoChunk.StreamPosition;
				// The header must be read first because both later chunks are parsed with its
				// format version.
				if (infoChunk.Chunks.TryGetChunk("slii", out var chunk)) {
					var binFileBaseInfo = new QuanenoRiffNY1AABinFileBaseInfo(reader, chunk, chipSeries);
					BinFileBaseInfo = binFileBaseInfo.BinFileBaseInfo;
					Range = binFileBaseInfo.Range;
					Pin_Sentence = binFileBaseInfo.Pin_Sentence;
					POP_Sentence = binFileBaseInfo.POP_Sentence;
				}
				if (infoChunk.Chunks.TryGetChunk("sigs", out chunk)) {
					SignalSections = new QuanenoRiffSignalSections(reader, chunk, BinFileBaseInfo.NorriTecBinFileFormatVer).SignalSections;
				}
				if (infoChunk.Chunks.TryGetChunk("senf", out chunk)) {
					Sentences = new QuanenoRiffSentences(reader, chunk, chipSeries, BinFileBaseInfo.NorriTecBinFileFormatVer).StepTables;
				}
				if (Sentences != null && SignalSections != null) {
					// Each step's SectionIndex selects the section: a step with index 2 copies the
					// fields of SignalSections[2]. An index past the end of the list fails and is
					// reported as the format exception.
					foreach (var step in Sentences.SelectMany(sentence => sentence.Value.Cast<NY1BaseStep>(), (sentence, step) => step)) {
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
		public override long Serialize(RiffFileWriter writer) => 0L +
			writer.WriteChunkBy("slii", new QuanenoRiffNY1AABinFileBaseInfo(this)) +
			writer.WriteChunkBy("sigs", new QuanenoRiffSignalSections(SignalSections)) +
			writer.WriteChunkBy("senf", new QuanenoRiffSentences(Sentences));
	}
}
