/*
 * Reads and writes one mute section as a 64-bit MuteLength followed by a 32-bit PlaySpeed, in the
 * same order in both directions.
 */
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffMuteSection : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a mute section format.");

        internal MuteSection MuteSection { get; } = new MuteSection();

        internal QuanenoRiffMuteSection(MuteSection muteSection)
        {
            MuteSection = muteSection;
        }

        /// <summary>
        /// Consumes 12 bytes from the reader's current position. Any read failure, such as the
        /// stream ending early, is replaced by the FormatException held in ErrorMessageException.
        /// </summary>
        internal QuanenoRiffMuteSection(BinaryReader reader)
        {
            try
            {
                MuteSection.MuteLength = reader.ReadInt64();
                MuteSection.PlaySpeed = reader.ReadInt32();
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { MuteSection.MuteLength, MuteSection.PlaySpeed }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// Returns the sum of the sizes the writer reports for the two fields.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            var size = (long)writer.WriteValue64(MuteSection.MuteLength);
            size += writer.WriteValue32(MuteSection.PlaySpeed);

            return size;
        }
    }
}
