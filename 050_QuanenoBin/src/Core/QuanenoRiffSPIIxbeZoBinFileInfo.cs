/*
 * Builds the full IxbeZo info model from a RIFF chunk tree and writes it back out. Reading moves
 * the stream to the info chunk, looks up child chunks by tag, hands each one to its section reader
 * and then restores the caller's position. The base-info chunk is read first because every later
 * reader takes its format version. Any failure during reading, or any of the six parts still null
 * afterwards, surfaces as the same FormatException. Writing always emits the base-info chunk,
 * emits each list chunk only when its list is non-empty, and returns the summed chunk sizes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Holds the whole IxbeZo info chunk: base info plus the voice, MIDI, action, user-defined and
    /// sentence sections.
    /// </summary>
    internal class QuanenoRiffSPIIxbeZoBinFileInfo : AbstractQuanenoRiffSPIBinFileInfo
    {
        /// <summary>
        /// One exception instance is created per object and rethrown for every read failure, so all
        /// failures carry the same message.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a spi IxbeZo base bin file format.");

        internal QuanenoRiffSPIIxbeZoBinFileInfo(IxbeZoSPIBinFile binFile)
            : base(binFile)
        {
        }

        internal QuanenoRiffSPIIxbeZoBinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries)
            : base(null)
        {
            try
            {
                // The caller's position is saved so that reading the child chunks, which seek
                // around, leaves the stream where it was found.
                long pos = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                if (infoChunk.Chunks.TryGetChunk("spii", out RiffChunk child))
                {
                    // This must come first: the readers below all dereference SPIBinFIleInfo for
                    // its format version, so a missing spii chunk makes them throw, and the catch
                    // turns that into the FormatException.
                    SPIBinFIleInfo = new QuanenoRiffSPIIxbeZoBinFileBaseInfo(reader, child).BinFileInfo;
                }

                if (infoChunk.Chunks.TryGetChunk("vois", out child))
                {
                    VoiceSections = new List<SpiVoiceSection>();
                    VoiceSections.AddRange(new QuanenoRiffSPIIxbeZoVoiceSections(reader, child, SPIBinFIleInfo.SPIBinFileFormatVer).Sections);
                }

                if (infoChunk.Chunks.TryGetChunk("mids", out child))
                {
                    MidiSections = new QuanenoRiffSPIMidiSections(reader, child, SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }

                if (infoChunk.Chunks.TryGetChunk("acts", out child))
                {
                    ActionSections = new QuanenoRiffSPIActionSections(reader, child, SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }

                if (infoChunk.Chunks.TryGetChunk("usds", out child))
                {
                    UserDefinedSections = new QuanenoRiffSPIUserDefinedSections(reader, child, SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }

                if (infoChunk.Chunks.TryGetChunk("senf", out child))
                {
                    Sentences = new QuanenoRiffSentences(reader, child, chipSeries, SPIBinFIleInfo.SPIBinFileFormatVer).StepTables;
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = pos;
            }
            catch
            {
                // Whatever the underlying exception is, callers only see the format exception; the
                // original exception is discarded.
                throw ErrorMessageException;
            }
            finally
            {
                // This check runs even after a clean read. If a part is still null here, for
                // example because its chunk was absent and nothing else set it, the read is
                // rejected as a format error.
                if (new object[]
                    {
                        SPIBinFIleInfo,
                        VoiceSections,
                        MidiSections,
                        ActionSections,
                        UserDefinedSections,
                        Sentences
                    }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        public override long Serialize(RiffFileWriter writer)
        {
            int size = writer.WriteChunkBy("spii", new QuanenoRiffSPIIxbeZoBinFileBaseInfo(this));

            // Empty lists are skipped, so only non-empty sections produce a chunk, and size grows
            // by whatever each WriteChunkBy returns.
            if (VoiceSections.Count > 0)
            {
                // Only IxbeZo voice sections are written; any other SpiVoiceSection type in the
                // list is dropped.
                size += writer.WriteChunkBy("vois", new QuanenoRiffSPIIxbeZoVoiceSections(VoiceSections.OfType<IxbeZoSpiVoiceSection>().ToList(), SPIBinFIleInfo.SPIBinFileFormatVer));
            }

            if (MidiSections.Count > 0)
            {
                size += writer.WriteChunkBy("mids", new QuanenoRiffSPIMidiSections(MidiSections));
            }

            if (ActionSections.Count > 0)
            {
                size += writer.WriteChunkBy("acts", new QuanenoRiffSPIActionSections(ActionSections));
            }

            if (UserDefinedSections.Count > 0)
            {
                size += writer.WriteChunkBy("usds", new QuanenoRiffSPIUserDefinedSections(UserDefinedSections));
            }

            if (Sentences.Count > 0)
            {
                size += writer.WriteChunkBy("senf", new QuanenoRiffSentences(Sentences));
            }

            return size;
        }
    }
}
