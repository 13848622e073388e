/*
 * Parses and writes an info chunk made of a qtoi header chunk plus mids, muts and senf subchunks,
 * carrying only the first set of tables. This layout has no voice sections, so VoiceSections keeps
 * its empty initial list and is neither checked nor written. The base constructor leaves every
 * member empty, and this constructor then replaces members from each subchunk found by tag.
 * Serialize writes the four chunks in a fixed order.
 */
using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using System;
using System.Linq;
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY2DABinFileInfo : AbstractQuanenoRiffNY2BinFileInfo
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a NY2DA base bin file format.");

        internal QuanenoRiffNY2DABinFileInfo(NY2BinFile binFile) : base(binFile)
        {
            return;
        }

        internal QuanenoRiffNY2DABinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries)
        {
            try
            {
                var position = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                RiffChunk qtoiChunk;

                // qtoi comes first because the MIDI and mute records below change layout with its
                // format version.
                if (infoChunk.Chunks.TryGetChunk("qtoi", out qtoiChunk))
                {
                    var baseInfo = new QuanenoRiffNY2DABinFileBaseInfo(reader, qtoiChunk, chipSeries);

                    // Only the first-set tables are taken. Matrix_Sentence and every _2nd table
                    // stay as Initialization created them.
                    this.BinFileBaseInfo = baseInfo.BinFileBaseInfo;
                    this.Range = baseInfo.Range;
                    this.Pin_Sentence = baseInfo.Pin_Sentence;
                    this.POP_Sentence = baseInfo.POP_Sentence;
                    this.Jump_Sentence = baseInfo.Jump_Sentence;
                }

                RiffChunk sectionChunk;

                if (infoChunk.Chunks.TryGetChunk("mids", out sectionChunk))
                {
                    var midiSections = new QuanenoRiffMidiSections(reader, sectionChunk, this.BinFileBaseInfo.QToneBinFileFormatVer);

                    this.MidiSections = midiSections.Sections;
                }

                // Mute sections are read with the version from qtoi, like the MIDI sections above.
                if (infoChunk.Chunks.TryGetChunk("muts", out sectionChunk))
                {
                    var muteSections = new QuanenoRiffNY2MuteSections(reader, sectionChunk, this.BinFileBaseInfo.QToneBinFileFormatVer);

                    this.MuteSections = muteSections.Sections;
                }

                RiffChunk sentenceChunk;

                if (infoChunk.Chunks.TryGetChunk("senf", out sentenceChunk))
                {
                    var sentences = new QuanenoRiffSentences(reader, sentenceChunk, chipSeries, this.BinFileBaseInfo.QToneBinFileFormatVer);

                    this.Sentences = sentences.StepTables;
                }

                // Reached only if no subchunk read threw.
                infoChunk.EndChunk = true;

                reader.BaseStream.Position = position;
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                // MuteSections takes the place that VoiceSections has in the other layouts'
                // checks.
                if (new object[]
                {
                    this.BinFileBaseInfo, this.MidiSections, this.MuteSections
                    , this.Sentences, this.Sentences_2nd
                }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// This order becomes the chunk order in the file; the reader finds chunks by tag.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
        {
            return 0
                + writer.WriteChunkBy("qtoi", new QuanenoRiffNY2DABinFileBaseInfo(this))
                + writer.WriteChunkBy("mids", new QuanenoRiffMidiSections(this.MidiSections))
                + writer.WriteChunkBy("muts", new QuanenoRiffNY2MuteSections(this.MuteSections))
                + writer.WriteChunkBy("senf", new QuanenoRiffSentences(this.Sentences))
                ;
        }
    }
}
