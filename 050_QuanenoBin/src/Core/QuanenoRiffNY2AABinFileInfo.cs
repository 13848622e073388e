/*
 * Parses and writes an info chunk made of a qtoi header chunk plus vois, mids and senf subchunks,
 * carrying only the first set of tables. The base constructor leaves every member empty, and this
 * constructor then looks up each subchunk by tag and replaces the matching members. The _2nd
 * members keep their empty values, and Serialize writes the four chunks in a fixed order without
 * them.
 */
using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using System;
using System.Linq;
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY2AABinFileInfo : AbstractQuanenoRiffNY2BinFileInfo
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a ny2aa base bin file format.");

        internal QuanenoRiffNY2AABinFileInfo(NY2BinFile binFile) : base(binFile)
        {
            return;
        }

        internal QuanenoRiffNY2AABinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries)
        {
            try
            {
                var position = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                RiffChunk qtoiChunk;

                // qtoi is handled first because its format version sets the layout of the section
                // records read below. Without it, the version of the newly created BinFileBaseInfo
                // is used.
                if (infoChunk.Chunks.TryGetChunk("qtoi", out qtoiChunk))
                {
                    var baseInfo = new QuanenoRiffNY2AABinFileBaseInfo(reader, qtoiChunk, chipSeries);

                    // Only the first-set tables are taken. Matrix_Sentence and every _2nd table
                    // stay as Initialization created them.
                    this.BinFileBaseInfo = baseInfo.BinFileBaseInfo;
                    this.Range = baseInfo.Range;
                    this.Pin_Sentence = baseInfo.Pin_Sentence;
                    this.POP_Sentence = baseInfo.POP_Sentence;
                    this.Jump_Sentence = baseInfo.Jump_Sentence;
                }

                RiffChunk sectionChunk;

                // Each sub-reader seeks to its own chunk, so the order of these lookups decides
                // the read order, not the order of the chunks in the file.
                if (infoChunk.Chunks.TryGetChunk("vois", out sectionChunk))
                {
                    var voos = new QuanenoRiffNY2VoiceSections(reader, sectionChunk, this.BinFileBaseInfo.QToneBinFileFormatVer);

                    this.VoiceSections = voos.Sections;
                }

                if (infoChunk.Chunks.TryGetChunk("mids", out sectionChunk))
                {
                    var mids = new QuanenoRiffMidiSections(reader, sectionChunk, this.BinFileBaseInfo.QToneBinFileFormatVer);

                    this.MidiSections = mids.Sections;
                }

                RiffChunk sentenceChunk;

                if (infoChunk.Chunks.TryGetChunk("senf", out sentenceChunk))
                {
                    var senf = new QuanenoRiffSentences(reader, sentenceChunk, chipSeries, this.BinFileBaseInfo.QToneBinFileFormatVer);

                    this.Sentences = senf.StepTables;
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
                // Sentences_2nd passes this check because it is never replaced here and stays as
                // the empty dictionary from Initialization.
                if (new object[]
                {
                    this.BinFileBaseInfo, this.VoiceSections, this.MidiSections
                    , this.Sentences, this.Sentences_2nd
                }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// This order becomes the chunk order in the file; the reader finds chunks by tag, so it
        /// does not depend on it.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
        {
            return 0
                + writer.WriteChunkBy("qtoi", new QuanenoRiffNY2AABinFileBaseInfo(this))
                + writer.WriteChunkBy("vois", new QuanenoRiffNY2VoiceSections(this.VoiceSections))
                + writer.WriteChunkBy("mids", new QuanenoRiffMidiSections(this.MidiSections))
                + writer.WriteChunkBy("senf", new QuanenoRiffSentences(this.Sentences))
                ;
        }
    }
}
