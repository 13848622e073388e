/*
 * Reads and writes one section chunk: a version header, a one-byte section type, a sample offset,
 * a length and a UTF-8 name. Parsing seeks to the chunk's payload, checks the major version, fills
 * Section field by field and restores the caller's stream position. Serialize emits the fields in
 * the same order. QuanenoRiffNywFileSectons builds one instance per child chunk when reading and
 * one per Section when writing.
 */
namespace Quaneno.Audio.Core
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Quaneno.Audio.Nyw;
    using Quaneno.Core;
    using Quaneno.Core.Files;
    using Quaneno.Util;
    using Version = Quaneno.Core.Version;

#pragma warning disable CA2201
    /// <summary>
    /// Quaneno NYW file Section format.
    /// </summary>
    internal class QuanenoRiffNywFileSection : IRiffFormatSerializable
    {
        /// <summary>The error message exception.</summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno nyw voice section format.");

        /// <summary>The format version.</summary>
        internal readonly Version Version = new Version(0, 0, 0, 0);

        /// <summary>
        /// Initializes a new instance of the <see cref="QuanenoRiffNywFileSection" /> class.
        /// </summary>
        /// <param name="reader">BinaryReader class</param>
        /// <param name="infoChunk">RiffChunk class (Section)</param>
        /// <exception cref="FormatException">not a Quaneno nyw voice section format.</exception>
        internal QuanenoRiffNywFileSection(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                long position = reader.BaseStream.Position;
                // Each section seeks to its own payload, so the parent can parse child chunks
                // without first positioning the reader.
                reader.BaseStream.Position = infoChunk.StreamPosition;

                Version version = new Version(reader.ReadInt32(), reader.ReadInt32(), 0, 0);
                // The major here is 0, so any other stored major stops the parse with a version
                // fault before the section fields are touched.
                if (version.Major > this.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooNewFileFormat);
                }
                else if (version.Major < this.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooOldFileFormat);
                }

                // Only the exact Voice byte maps to Voice. Every other byte, including unknown
                // values, is read as Mute, so an unrecognised type never fails the parse.
                this.Section.SectionType = reader.ReadByte() == (byte)SectionType.Voice ? SectionType.Voice : SectionType.Mute;
                this.Section.SampleOffset = reader.ReadInt32();
                this.Section.Length = reader.ReadInt32();

                // The name is prefixed by its byte count, not its character count. A negative
                // count makes ReadBytes throw, and that ends up as the FormatException below.
                int nameLength = reader.ReadInt32();
                // If the stream ends early, ReadBytes returns fewer bytes than asked for, and the
                // name is decoded from whatever is there without an error.
                this.Section.SectionName = Encoding.UTF8.GetString(reader.ReadBytes(nameLength));

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch (FaultException<FileFormatErrorCode> faultException)
            {
                throw new FaultException<FileFormatErrorCode>(faultException.Code);
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                if(new object[] { Section }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }
#pragma warning restore CA2201

        /// <summary>Initializes a new instance of the <see cref="QuanenoRiffNywFileSection" /> class.</summary>
        /// <param name="section">Section.</param>
		internal QuanenoRiffNywFileSection(Section section)
        {
            // Keeps the caller's Section object, so Serialize writes its current field values.
            Section = section;
        }

        /// <summary>Gets or sets the Section.</summary>
        internal Section Section
        {
            get;
            set;
        } = new Section(0, 0);

        /// <summary>This function serialize the class content by using specific format.</summary>
        /// <param name="writer">RiffFileWriter class.</param>
        /// <returns>The size of bytes to be serialized.</returns>
        public long Serialize(RiffFileWriter writer)
        {
            long size = 0;
            size += writer.WriteValue32(this.Version.Major);
            size += writer.WriteValue32(this.Version.Minor);
            // The type goes out as a single byte, to match the ReadByte on the reading side.
            size += writer.WriteValue8((byte)Section.SectionType);
            size += writer.WriteValue32(Section.SampleOffset);
            size += writer.WriteValue32(Section.Length);
            // For a round-trip, WriteString has to produce the 32-bit byte-length prefix followed
            // by the UTF-8 bytes that the reading constructor expects.
            size += writer.WriteString(Section.SectionName);

            return size;
        }
    }
}
