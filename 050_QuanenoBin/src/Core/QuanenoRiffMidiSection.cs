/*
 * Converts one MIDI section record between its binary form and a MidiSection. The reading
 * constructor reads from the reader's current position without seeking, so QuanenoRiffMidiSections
 * can read records back to back. Serialize writes the same fields in the same order.
 */
using Quaneno.Bin.Utils;
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffMidiSection : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a midi section format.");

        /// <summary>
        /// The initializer gives the reading constructor an object to fill, and the wrapping
        /// constructor replaces it.
        /// </summary>
        internal MidiSection MidiSection { get; } = new MidiSection();

        internal QuanenoRiffMidiSection(MidiSection midiSection)
        {
            this.MidiSection = midiSection;
        }

        internal QuanenoRiffMidiSection(BinaryReader reader, int qToneBinFileFormatVer)
        {
            try
            {
                // The string has a variable length and comes first, so the offset of every later
                // field depends on how long it is.
                this.MidiSection.FileName = BinFiles.ReadString(reader);
                this.MidiSection.Tempo = reader.ReadInt32();
                this.MidiSection.PlayTempo = reader.ReadInt32();
                this.MidiSection.JumpRomSize = reader.ReadInt64();
                this.MidiSection.TestJumpRomSize = reader.ReadInt64();
                this.MidiSection.RomSize = reader.ReadInt64();
                this.MidiSection.PlayTime = reader.ReadInt32();
                this.MidiSection.SectionId = reader.ReadInt32();
                this.MidiSection.SectionRomCount = reader.ReadInt64();
                // Format version 0 records have no OtpRomSize and are 8 bytes shorter, so the
                // version must come from the already read header.
                if (1 <= qToneBinFileFormatVer) this.MidiSection.OtpRomSize = reader.ReadInt64();
            }
            catch
            {
                // A failure such as the stream ending partway through a record surfaces as this
                // FormatException.
                throw this.ErrorMessageException;
            }
            finally
            {
                if (new object[]
                {
                    this.MidiSection.FileName, this.MidiSection.Tempo, this.MidiSection.PlayTempo
                    , this.MidiSection.JumpRomSize, this.MidiSection.TestJumpRomSize, this.MidiSection.RomSize
                    , this.MidiSection.PlayTime, this.MidiSection.SectionId, this.MidiSection.SectionRomCount
                }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// OtpRomSize is written unconditionally, whatever format version the section was read
        /// with.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            return 0
                + writer.WriteString(this.MidiSection.FileName)
                + writer.WriteValue32(this.MidiSection.Tempo)
                + writer.WriteValue32(this.MidiSection.PlayTempo)
                + writer.WriteValue64(this.MidiSection.JumpRomSize)
                + writer.WriteValue64(this.MidiSection.TestJumpRomSize)
                + writer.WriteValue64(this.MidiSection.RomSize)
                + writer.WriteValue32(this.MidiSection.PlayTime)
                + writer.WriteValue32(this.MidiSection.SectionId)
                + writer.WriteValue64(this.MidiSection.SectionRomCount)
                + writer.WriteValue64(this.MidiSection.OtpRomSize)
                ;
        }
    }
}
