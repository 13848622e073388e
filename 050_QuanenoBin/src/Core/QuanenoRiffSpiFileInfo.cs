/*
 * Reads and writes SPI bin file info for four chip layouts as a RIFF info chunk made of
 * four-letter subchunks. Each class can either wrap an existing bin file model for writing or
 * parse one from a reader. Parsing reads the spii base info first, because every other section
 * parser is given its SPIBinFileFormatVer, and then fills one property per subchunk found. A
 * finally check rejects the file when a required property is still null. Serialize writes spii
 * every time and each other section only when its list has items.
 */
using Quaneno.Bin.Utils;
using Quaneno.Bin.Core;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NX1 layout, the largest of the four: base info plus voice, MIDI, action, user-defined,
    /// Cyberon voice recognition, record, LED strip, voice tag, reserved and sentence sections.
    /// </summary>
    internal class QuanenoRiffSPINX1BinFileInfo :
        AbstractQuanenoRiffSPIBinFileInfo
    {
        #region field

        /// <summary>
        /// Shared by every failure path of the reading constructor.
        /// </summary>
        private readonly FormatException ErrorMessageException =
            new FormatException("not a spi NX1 base bin file format.");

        #endregion

        #region constructor

        /// <summary>
        /// Wraps an existing NX1 model so Serialize can write it; nothing is read.
        /// </summary>
        internal QuanenoRiffSPINX1BinFileInfo(NX1SPIBinFile binFile)
        : base(binFile)
        {
        }

        /// <summary>
        /// Parses from infoChunk: it seeks to the chunk's StreamPosition and restores the reader
        /// position at the end. Subchunks are found by id, so their order in the file does not
        /// matter. spii is looked up first because every later parser reads the version from
        /// SPIBinFIleInfo, and the finally check rejects the file when spii is absent.
        /// </summary>
        internal QuanenoRiffSPINX1BinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries)
        : base(null)
        {
            try
            {
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                if (infoChunk.Chunks.TryGetChunk("spii", out var spiiChunk))
                {
                    this.SPIBinFIleInfo = new QuanenoRiffSPINX1BinFileBaseInfo(reader, spiiChunk).BinFileInfo;
                }
                if (infoChunk.Chunks.TryGetChunk("vois", out var voisChunk))
                {
                    // The items from the chip-specific parser are copied into a new
                    // List<SpiVoiceSection>, so the property holds the base voice type.
                    this.VoiceSections = new List<SpiVoiceSection>();
                    this.VoiceSections.AddRange(
                        new QuanenoRiffSPINX1VoiceSections(reader, voisChunk, this.SPIBinFIleInfo.SPIBinFileFormatVer).Sections
                    );
                }
                if (infoChunk.Chunks.TryGetChunk("mids", out var midsChunk))
                {
                    this.MidiSections =
                        new QuanenoRiffSPIMidiSections(reader, midsChunk, this.SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }
                if (infoChunk.Chunks.TryGetChunk("acts", out var actsChunk))
                {
                    this.ActionSections =
                        new QuanenoRiffSPIActionSections(reader, actsChunk, this.SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }
                if (infoChunk.Chunks.TryGetChunk("usds", out var usdsChunk))
                {
                    this.UserDefinedSections =
                        new QuanenoRiffSPIUserDefinedSections(reader, usdsChunk, this.SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }
                if (infoChunk.Chunks.TryGetChunk("cvrs", out var cvrsChunk))
                {
                    this.CyberonVoiceRecognitionSections =
                        new QuanenoRiffSPICyberonVoiceRecognitionSections(reader, cvrsChunk, this.SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }
                if (infoChunk.Chunks.TryGetChunk("recs", out var recsChunk))
                {
                    this.RecordSections =
                        new QuanenoRiffSPIRecordSections(reader, recsChunk, this.SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }
                // The LED strip and reserved list readers seek to their own chunk and restore the
                // reader position afterwards, so their place in this sequence does not affect what
                // they read.
                if (infoChunk.Chunks.TryGetChunk("less", out var lessChunk))
                {
                    this.LEDStripSections =
                        new QuanenoRiffSPILEDStripSections(reader, lessChunk, this.SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }
                if (infoChunk.Chunks.TryGetChunk("vots", out var votsChunk))
                {
                    this.VoiceTagSections =
                        new QuanenoRiffSPIVoiceTagSections(reader, votsChunk, this.SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }
                if (infoChunk.Chunks.TryGetChunk("ress", out var ressChunk))
                {
                    this.ReservedSections =
                        new QuanenoRiffSPIReservedSections(reader, ressChunk, this.SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }
                if (infoChunk.Chunks.TryGetChunk("senf", out var senfChunk))
                {
                    // Sentences also receive the chip series, which the other section parsers do
                    // not.
                    this.Sentences =
                        new QuanenoRiffSentences(reader, senfChunk, chipSeries, this.SPIBinFIleInfo.SPIBinFileFormatVer).StepTables;
                }

                // Marked as consumed only on success. A failure leaves it unmarked and the reader
                // at the info chunk.
                infoChunk.EndChunk = true;

                reader.BaseStream.Position = position;
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                // This runs even after a successful read. A required chunk that is absent leaves
                // its property null and rejects the file. MuteSections, which this reader never
                // fills, LEDStripSections, VoiceTagSections and ReservedSections are not in this
                // list, so their chunks can be absent without a format error. This check also runs
                // after an exception in the try block, so its throw replaces the one from the catch.
                if ((new object[] { this.SPIBinFIleInfo, this.VoiceSections, this.MidiSections,
                    this.ActionSections, this.CyberonVoiceRecognitionSections,
                    this.RecordSections,
                    this.UserDefinedSections, this.Sentences,})
                .Any(obj => null == obj))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        #endregion

        #region method

        /// <summary>
        /// Writes subchunks in the same order the reader looks them up, skipping each empty list,
        /// and returns the sum of the WriteChunkBy results. Every list property used here must be
        /// non-null, since its Count is read. MuteSections is not written.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
        {
            // spii is written even when every list is empty, because it carries the version that
            // the other chunks were written with and that the reader hands to their parsers.
            var ret = writer.WriteChunkBy("spii", new QuanenoRiffSPINX1BinFileBaseInfo(this));
            if (0 < this.VoiceSections.Count)
            {
                // OfType keeps only NX1 voice sections. Any other voice type in the list is left
                // out, although the chunk is still written whenever the list has items.
                ret += writer.WriteChunkBy("vois", new QuanenoRiffSPINX1VoiceSections(
                    this.VoiceSections.OfType<NX1SpiVoiceSection>().ToList(),
                    this.SPIBinFIleInfo.SPIBinFileFormatVer));
            }
            if (0 < this.MidiSections.Count)
            {
                ret += writer.WriteChunkBy("mids",
                    new QuanenoRiffSPIMidiSections(this.MidiSections, this.SPIBinFIleInfo.SPIBinFileFormatVer));
            }
            if (0 < this.ActionSections.Count)
            {
                ret += writer.WriteChunkBy("acts",
                    new QuanenoRiffSPIActionSections(this.ActionSections, this.SPIBinFIleInfo.SPIBinFileFormatVer));
            }
            if (0 < this.UserDefinedSections.Count)
            {
                ret += writer.WriteChunkBy("usds",
                    new QuanenoRiffSPIUserDefinedSections(this.UserDefinedSections, this.SPIBinFIleInfo.SPIBinFileFormatVer));
            }
            if (0 < this.CyberonVoiceRecognitionSections.Count)
            {
                ret += writer.WriteChunkBy("cvrs",
                    new QuanenoRiffSPICyberonVoiceRecognitionSections(this.CyberonVoiceRecognitionSections, this.SPIBinFIleInfo.SPIBinFileFormatVer));
            }
            if (0 < this.RecordSections.Count)
            {
                ret += writer.WriteChunkBy("recs",
                    new QuanenoRiffSPIRecordSections(this.RecordSections, this.SPIBinFIleInfo.SPIBinFileFormatVer));
            }
            if (0 < this.LEDStripSections.Count)
            {
                ret += writer.WriteChunkBy("less",
                    new QuanenoRiffSPILEDStripSections(this.LEDStripSections, this.SPIBinFIleInfo.SPIBinFileFormatVer));
            }
            if (0 < this.VoiceTagSections.Count)
            {
                ret += writer.WriteChunkBy("vots",
                    new QuanenoRiffSPIVoiceTagSections(this.VoiceTagSections, this.SPIBinFIleInfo.SPIBinFileFormatVer));
            }
            if (0 < this.ReservedSections.Count)
            {
                ret += writer.WriteChunkBy("ress",
                    new QuanenoRiffSPIReservedSections(this.ReservedSections, this.SPIBinFIleInfo.SPIBinFileFormatVer));
            }
            if (0 < this.Sentences.Count)
            {
                // Sentences are written without a format version, unlike every other section here.
                ret += writer.WriteChunkBy("senf", new QuanenoRiffSentences(this.Sentences));
            }
            return ret;
        }

        #endregion
    }

    /// <summary>
    /// NY6 layout: base info plus voice, MIDI, action, user-defined and sentence sections. This
    /// reader never looks up recognition, record, LED strip, voice tag or reserved subchunks, so
    /// any that are present are ignored.
    /// </summary>
    internal class QuanenoRiffSPINY6BinFileInfo :
        AbstractQuanenoRiffSPIBinFileInfo
    {
        #region field

        private readonly FormatException ErrorMessageException =
            new FormatException("not a spi NY6 base bin file format.");

        #endregion

        #region constructor

        internal QuanenoRiffSPINY6BinFileInfo(NY6SPIBinFile binFile)
        : base(binFile)
        {
        }

        /// <summary>
        /// Same read steps as the NX1 parser, but with the NY6 base info and voice parsers.
        /// </summary>
        internal QuanenoRiffSPINY6BinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries)
        : base(null)
        {
            try
            {
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                if (infoChunk.Chunks.TryGetChunk("spii", out var spiiChunk))
                {
                    this.SPIBinFIleInfo = new QuanenoRiffSPINY6BinFileBaseInfo(reader, spiiChunk).BinFileInfo;
                }
                if (infoChunk.Chunks.TryGetChunk("vois", out var voisChunk))
                {
                    this.VoiceSections = new List<SpiVoiceSection>();
                    this.VoiceSections.AddRange(
                        new QuanenoRiffSPINY6VoiceSections(reader, voisChunk, this.SPIBinFIleInfo.SPIBinFileFormatVer).Sections
                    );
                }
                if (infoChunk.Chunks.TryGetChunk("mids", out var midsChunk))
                {
                    this.MidiSections =
                        new QuanenoRiffSPIMidiSections(reader, midsChunk, this.SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }
                if (infoChunk.Chunks.TryGetChunk("acts", out var actsChunk))
                {
                    this.ActionSections =
                        new QuanenoRiffSPIActionSections(reader, actsChunk, this.SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }
                if (infoChunk.Chunks.TryGetChunk("usds", out var usdsChunk))
                {
                    this.UserDefinedSections =
                        new QuanenoRiffSPIUserDefinedSections(reader, usdsChunk, this.SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }
                if (infoChunk.Chunks.TryGetChunk("senf", out var senfChunk))
                {
                    this.Sentences =
                        new QuanenoRiffSentences(reader, senfChunk, chipSeries, this.SPIBinFIleInfo.SPIBinFileFormatVer).StepTables;
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = position;
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                // All six properties this reader sets are required, so a missing spii, vois, mids,
                // acts, usds or senf chunk rejects the file.
                if ((new object[] { this.SPIBinFIleInfo, this.VoiceSections, this.MidiSections,
                    this.ActionSections, this.UserDefinedSections, this.Sentences })
                .Any(obj => null == obj))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        #endregion

        #region method

        /// <summary>
        /// Writes spii, then vois, mids, acts, usds and senf whenever their lists are non-empty.
        /// OfType drops voice sections that are not NY6.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
        {
            var ret = writer.WriteChunkBy("spii", new QuanenoRiffSPINY6BinFileBaseInfo(this));
            if (0 < this.VoiceSections.Count)
            {
                ret += writer.WriteChunkBy("vois", new QuanenoRiffSPINY6VoiceSections(
                    this.VoiceSections.OfType<NY6SpiVoiceSection>().ToList(),
                    this.SPIBinFIleInfo.SPIBinFileFormatVer));
            }
            if (0 < this.MidiSections.Count)
            {
                ret += writer.WriteChunkBy("mids",
                    new QuanenoRiffSPIMidiSections(this.MidiSections, this.SPIBinFIleInfo.SPIBinFileFormatVer));
            }
            if (0 < this.ActionSections.Count)
            {
                ret += writer.WriteChunkBy("acts",
                    new QuanenoRiffSPIActionSections(this.ActionSections, this.SPIBinFIleInfo.SPIBinFileFormatVer));
            }
            if (0 < this.UserDefinedSections.Count)
            {
                ret += writer.WriteChunkBy("usds",
                    new QuanenoRiffSPIUserDefinedSections(this.UserDefinedSections, this.SPIBinFIleInfo.SPIBinFileFormatVer));
            }
            if (0 < this.Sentences.Count)
            {
                ret += writer.WriteChunkBy("senf", new QuanenoRiffSentences(this.Sentences));
            }
            return ret;
        }

        #endregion
    }

    /// <summary>
    /// VALRATRA layout: base info plus voice, user-defined and sentence sections. It uses the generic
    /// voice section type rather than a chip-specific one.
    /// </summary>
    internal class QuanenoRiffSPINY7BinFileInfo :
        AbstractQuanenoRiffSPIBinFileInfo
    {
        #region field

        private readonly FormatException ErrorMessageException =
            new FormatException("not a spi VALRATRA base bin file format.");

        #endregion

        #region constructor

        internal QuanenoRiffSPINY7BinFileInfo(NY7SPIBinFile binFile)
        : base(binFile)
        {
        }

        /// <summary>
        /// VALRATRA read: the generic voice list parses the voice sections, and its list is
        /// assigned directly without the copy used for NX1 and NY6.
        /// </summary>
        internal QuanenoRiffSPINY7BinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries)
        : base(null)
        {
            try
            {
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                if (infoChunk.Chunks.TryGetChunk("spii", out var spiiChunk))
                {
                    this.SPIBinFIleInfo = new QuanenoRiffSPINY7BinFileBaseInfo(reader, spiiChunk).BinFileInfo;
                }
                if (infoChunk.Chunks.TryGetChunk("vois", out var voisChunk))
                {
                    this.VoiceSections =
                        new QuanenoRiffSPIVoiceSections(reader, voisChunk, this.SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }
                if (infoChunk.Chunks.TryGetChunk("usds", out var usdsChunk))
                {
                    this.UserDefinedSections =
                        new QuanenoRiffSPIUserDefinedSections(reader, usdsChunk, this.SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }
                if (infoChunk.Chunks.TryGetChunk("senf", out var senfChunk))
                {
                    this.Sentences =
                        new QuanenoRiffSentences(reader, senfChunk, chipSeries, this.SPIBinFIleInfo.SPIBinFileFormatVer).StepTables;
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = position;
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                // All four properties are required. mids and acts chunks are not read even if
                // present.
                if ((new object[] { this.SPIBinFIleInfo, this.VoiceSections,
                    this.UserDefinedSections, this.Sentences })
                .Any(obj => null == obj))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        #endregion

        #region method

        /// <summary>
        /// Writes spii, then vois, usds and senf when non-empty. Voice sections are written without
        /// any type filtering.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
        {
            var ret = writer.WriteChunkBy("spii", new QuanenoRiffSPINY7BinFileBaseInfo(this));
            if (0 < this.VoiceSections.Count)
            {
                ret += writer.WriteChunkBy("vois",
                        new QuanenoRiffSPIVoiceSections(this.VoiceSections, this.SPIBinFIleInfo.SPIBinFileFormatVer));
            }
            if (0 < this.UserDefinedSections.Count)
            {
                ret += writer.WriteChunkBy("usds",
                    new QuanenoRiffSPIUserDefinedSections(this.UserDefinedSections, this.SPIBinFIleInfo.SPIBinFileFormatVer));
            }
            if (0 < this.Sentences.Count)
            {
                ret += writer.WriteChunkBy("senf", new QuanenoRiffSentences(this.Sentences));
            }
            return ret;
        }

        #endregion
    }

    /// <summary>
    /// TELTENIX layout: the smallest set, with only base info, voice and sentence sections.
    /// </summary>
    internal class QuanenoRiffSPINY8LBinFileInfo :
        AbstractQuanenoRiffSPIBinFileInfo
    {
        #region field

        private readonly FormatException ErrorMessageException =
            new FormatException("not a spi TELTENIX base bin file format.");

        #endregion

        #region constructor

        internal QuanenoRiffSPINY8LBinFileInfo(NY8LSPIBinFile binFile)
        : base(binFile)
        {
        }

        /// <summary>
        /// TELTENIX read follows the same steps as the other layouts, but looks up only spii, vois
        /// and senf, so any other subchunk is ignored.
        /// </summary>
        internal QuanenoRiffSPINY8LBinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries)
        : base(null)
        {
            try
            {
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                if (infoChunk.Chunks.TryGetChunk("spii", out var spiiChunk))
                {
                    this.SPIBinFIleInfo = new QuanenoRiffSPINY8LBinFileBaseInfo(reader, spiiChunk).BinFileInfo;
                }
                if (infoChunk.Chunks.TryGetChunk("vois", out var voisChunk))
                {
                    this.VoiceSections =
                        new QuanenoRiffSPIVoiceSections(reader, voisChunk, this.SPIBinFIleInfo.SPIBinFileFormatVer).Sections;
                }
                if (infoChunk.Chunks.TryGetChunk("senf", out var senfChunk))
                {
                    this.Sentences =
                        new QuanenoRiffSentences(reader, senfChunk, chipSeries, this.SPIBinFIleInfo.SPIBinFileFormatVer).StepTables;
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = position;
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                // Every property this reader sets is required.
                if ((new object[] { this.SPIBinFIleInfo, this.VoiceSections, this.Sentences })
                .Any(obj => null == obj))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        #endregion

        #region method

        /// <summary>
        /// Writes spii, then vois and senf when their lists are non-empty, and returns the summed
        /// chunk results.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
        {
            var ret = writer.WriteChunkBy("spii", new QuanenoRiffSPINY8LBinFileBaseInfo(this));
            if (0 < this.VoiceSections.Count)
            {
                ret += writer.WriteChunkBy("vois",
                        new QuanenoRiffSPIVoiceSections(this.VoiceSections, this.SPIBinFIleInfo.SPIBinFileFormatVer));
            }
            if (0 < this.Sentences.Count)
            {
                ret += writer.WriteChunkBy("senf", new QuanenoRiffSentences(this.Sentences));
            }
            return ret;
        }

        #endregion
    }
}
