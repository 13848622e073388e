/*
 * Converts one mute section record between its binary form and an NY2MuteSection. The reading
 * constructor reads from the current position without seeking, so the list reader can read records
 * back to back. A record has a fixed size of 8+4+8+8+8+4+4+8 = 52 bytes, or 60 bytes from format
 * version 1 when OtpRomSize follows. Serialize writes the same fields in the same order.
 */
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY2MuteSection : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a NY2 mute section format.");

        /// <summary>
        /// The initializer gives the reading constructor an object to fill, and the wrapping
        /// constructor replaces it.
        /// </summary>
        internal NY2MuteSection Section { get; } = new NY2MuteSection();

        internal QuanenoRiffNY2MuteSection(NY2MuteSection section)
        {
            this.Section = section;
        }

        internal QuanenoRiffNY2MuteSection(BinaryReader reader, int formatVer)
        {
            try
            {
                this.Section.MuteLength = reader.ReadInt64();
                this.Section.PlayTempo = reader.ReadInt32();
                this.Section.JumpRomSize = reader.ReadInt64();
                this.Section.TestJumpRomSize = reader.ReadInt64();
                this.Section.RomSize = reader.ReadInt64();
                this.Section.PlayTime = reader.ReadInt32();
                this.Section.SectionId = reader.ReadInt32();
                this.Section.SectionRomCount = reader.ReadInt64();
                // Version 0 records end here, so every later record's offset depends on the
                // version passed in.
                if (1 <= formatVer) this.Section.OtpRomSize = reader.ReadInt64();
            }
            catch
            {
                // A failure such as the stream ending partway through a record surfaces as this
                // FormatException.
                throw this.ErrorMessageException;
            }
            finally
            {
                // OtpRomSize is not among the checked values.
                if (new object[]
                {
                    this.Section.MuteLength, this.Section.PlayTempo, this.Section.JumpRomSize
                    , this.Section.TestJumpRomSize, this.Section.RomSize, this.Section.PlayTime
                    , this.Section.SectionId, this.Section.SectionRomCount
                }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// OtpRomSize is written unconditionally, so written records always take the 60-byte form.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            return 0
                + writer.WriteValue64(this.Section.MuteLength)
                + writer.WriteValue32(this.Section.PlayTempo)
                + writer.WriteValue64(this.Section.JumpRomSize)
                + writer.WriteValue64(this.Section.TestJumpRomSize)
                + writer.WriteValue64(this.Section.RomSize)
                + writer.WriteValue32(this.Section.PlayTime)
                + writer.WriteValue32(this.Section.SectionId)
                + writer.WriteValue64(this.Section.SectionRomCount)
                + writer.WriteValue64(this.Section.OtpRomSize)
                ;
        }
    }
}
