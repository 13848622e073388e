/*
 * Parses and writes an info chunk made of a qtoi header chunk plus vois, mids, senf and sens
 * subchunks, carrying both the first and the _2nd set of tables. The base constructor leaves every
 * member empty, and this constructor then looks up each subchunk by tag and replaces the matching
 * members. A missing subchunk leaves its members empty. Serialize writes all five chunks in a
 * fixed order.
 */
using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using System;
using System.Linq;
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY2CABinFileInfo : AbstractQuanenoRiffNY2BinFileInfo
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a ny2ca base bin file format.");

        internal QuanenoRiffNY2CABinFileInfo(NY2BinFile binFile) : base(binFile)
        {
            return;
        }

        internal QuanenoRiffNY2CABinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries)
        {
            try
            {
                var position = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                RiffChunk qtoiChunk;

                // qtoi is read first because the sections and sentences below are parsed with its
                // format version.
                if (infoChunk.Chunks.TryGetChunk("qtoi", out qtoiChunk))
                {
                    var baseInfo = new QuanenoRiffNY2CABinFileBaseInfo(reader, qtoiChunk, chipSeries);

                    // Both sets of range, pin, POP, jump and matrix tables are copied, whereas the
                    // layouts with one set copy only the first.
                    this.BinFileBaseInfo = baseInfo.BinFileBaseInfo;
                    this.Range = baseInfo.Range;
                    this.Range_2nd = baseInfo.Range_2nd;
                    this.Pin_Sentence = baseInfo.Pin_Sentence;
                    this.Pin_Sentence_2nd = baseInfo.Pin_Sentence_2nd;
                    this.POP_Sentence = baseInfo.POP_Sentence;
                    this.POP_Sentence_2nd = baseInfo.POP_Sentence_2nd;
                    this.Jump_Sentence = baseInfo.Jump_Sentence;
                    this.Jump_Sentence_2nd = baseInfo.Jump_Sentence_2nd;
                    this.Matrix_Sentence = baseInfo.Matrix_Sentence;
                    this.Matrix_Sentence_2nd = baseInfo.Matrix_Sentence_2nd;
                }

                RiffChunk sectionChunk;

                // Each sub-reader seeks to its own chunk, so these lookups may come in any order
                // relative to the file.
                if (infoChunk.Chunks.TryGetChunk("vois", out sectionChunk))
                {
                    var voiceSections = new QuanenoRiffNY2VoiceSections(reader, sectionChunk, this.BinFileBaseInfo.QToneBinFileFormatVer);

                    this.VoiceSections = voiceSections.Sections;
                }

                if (infoChunk.Chunks.TryGetChunk("mids", out sectionChunk))
                {
                    var midiSections = new QuanenoRiffMidiSections(reader, sectionChunk, this.BinFileBaseInfo.QToneBinFileFormatVer);

                    this.MidiSections = midiSections.Sections;
                }

                RiffChunk sentenceChunk;

                if (infoChunk.Chunks.TryGetChunk("senf", out sentenceChunk))
                {
                    var sentences = new QuanenoRiffSentences(reader, sentenceChunk, chipSeries, this.BinFileBaseInfo.QToneBinFileFormatVer);

                    this.Sentences = sentences.StepTables;
                }

                // sens is parsed by the same sentence reader as senf, with the same chip series
                // and version, and fills the _2nd set.
                if (infoChunk.Chunks.TryGetChunk("sens", out sentenceChunk))
                {
                    var sentences_2nd = new QuanenoRiffSentences(reader, sentenceChunk, chipSeries, this.BinFileBaseInfo.QToneBinFileFormatVer);

                    this.Sentences_2nd = sentences_2nd.StepTables;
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
                // Members whose chunk is missing are still the empty values from Initialization,
                // so only a reader that produced null fails here.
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
        /// sens follows senf; each chunk is found by tag when read back, so this order only fixes
        /// the file layout.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
        {
            return 0
                + writer.WriteChunkBy("qtoi", new QuanenoRiffNY2CABinFileBaseInfo(this))
                + writer.WriteChunkBy("vois", new QuanenoRiffNY2VoiceSections(this.VoiceSections))
                + writer.WriteChunkBy("mids", new QuanenoRiffMidiSections(this.MidiSections))
                + writer.WriteChunkBy("senf", new QuanenoRiffSentences(this.Sentences))
                + writer.WriteChunkBy("sens", new QuanenoRiffSentences(this.Sentences_2nd))
                ;
        }
    }
}
