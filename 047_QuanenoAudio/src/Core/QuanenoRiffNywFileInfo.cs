/*
 * Reads and writes the info chunk that holds a NywFileInfo: a format version followed by seven
 * 32-bit settings for base, maximum and minimum pitch, Facotr, tempo, step and interval. The
 * reading constructor seeks to the chunk payload and reads the major version first. A mismatched
 * major is rejected before anything else is read; otherwise the remaining fields are filled in a
 * fixed order and the stream returns to its previous position. Serialize writes the same nine
 * integers in the same order, so the two paths must always change together.
 */
namespace Quaneno.Audio.Core
{
    using System;
    using System.IO;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.Core.Files;
    using Quaneno.Util;

#pragma warning disable CA2201
    /// <summary>
    /// Quaneno NYW file Info format.
    /// </summary>
    internal class QuanenoRiffNywFileInfo : IRiffFormatSerializable
    {
        /// <summary>The error message exception.</summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno nyw format.");

        /// <summary>
        /// Initializes a new instance of the <see cref="QuanenoRiffNywFileInfo" /> class.
        /// </summary>
        /// <param name="reader">BinaryReader class</param>
        /// <param name="infoChunk">RiffChunk class (Info)</param>
        /// <exception cref="FormatException">not a Quaneno nyw format.</exception>
        internal QuanenoRiffNywFileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // Remembered so the caller can keep walking the file from where it was once this
                // chunk has been parsed.
                long position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // The stored major is checked against the major that NywFileInfo reports through
                // Version, and only an exact match goes on. The minor is read afterwards and is
                // not checked at all.
                this.FileInfo.FileFormatVersion.Major = reader.ReadInt32();
                if (this.FileInfo.FileFormatVersion.Major > this.FileInfo.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooNewFileFormat);
                }
                else if (this.FileInfo.FileFormatVersion.Major < this.FileInfo.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooOldFileFormat);
                }

                this.FileInfo.FileFormatVersion.Minor = reader.ReadInt32();

                // The order of these reads is the file layout. Inserting or reordering a read
                // shifts every later value, so Serialize has to be kept in step.
                this.FileInfo.BasePitch = reader.ReadInt32();
                this.FileInfo.MaxPitch = reader.ReadInt32();
                this.FileInfo.MinPitch = reader.ReadInt32();
                this.FileInfo.Facotr = reader.ReadInt32();

                this.FileInfo.Tempo = reader.ReadInt32();
                this.FileInfo.Step = reader.ReadInt32();
                this.FileInfo.Interval = reader.ReadInt32();

                // EndChunk is set only after the last field is read, so a payload that is cut
                // short leaves it unset and fails instead.
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch (FaultException<FileFormatErrorCode> faultException)
            {
                // Rethrown with the same code, so callers can still tell a too-new file from a
                // too-old one.
                throw new FaultException<FileFormatErrorCode>(faultException.Code);
            }
            catch
            {
                // Any other failure, for example an EndOfStreamException from BinaryReader on a
                // truncated payload, is replaced by the shared "not a Quaneno nyw format"
                // exception.
                throw this.ErrorMessageException;
            }
            finally
            {
                if(new object[] { this.FileInfo.FileFormatVersion
                                , this.FileInfo.BasePitch
                                , this.FileInfo.MaxPitch
                                , this.FileInfo.MinPitch
                                , this.FileInfo.Facotr
                                , this.FileInfo.Tempo
                                , this.FileInfo.Step
                                , this.FileInfo.Interval
                }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }
#pragma warning restore CA2201

        /// <summary>Initializes a new instance of the <see cref="QuanenoRiffNywFileInfo" /> class.</summary>
        /// <param name="fileInfo">FileInfo class.</param>
		internal QuanenoRiffNywFileInfo(NywFileInfo fileInfo)
        {
            // Holds the caller's NywFileInfo instance rather than a copy, so edits made through
            // either reference are what Serialize writes.
            this.FileInfo = fileInfo;
        }

        /// <summary>Gets or sets the FileInfo.</summary>
        internal NywFileInfo FileInfo
        {
            get;
            set;
        } = new NywFileInfo();

        /// <summary>This function serialize the class content by using specific format.</summary>
        /// <param name="writer">RiffFileWriter class.</param>
        /// <returns>The size of bytes to be serialized.</returns>
        public long Serialize(RiffFileWriter writer)
        {
            long size = 0;
            // Writes the version held in FileFormatVersion, not a constant, so a file that is
            // loaded and saved again keeps the version it was read with.
            size += writer.WriteValue32(this.FileInfo.FileFormatVersion.Major);
            size += writer.WriteValue32(this.FileInfo.FileFormatVersion.Minor);

            size += writer.WriteValue32(this.FileInfo.BasePitch);
            size += writer.WriteValue32(this.FileInfo.MaxPitch);
            size += writer.WriteValue32(this.FileInfo.MinPitch);
            size += writer.WriteValue32(this.FileInfo.Facotr);

            size += writer.WriteValue32(this.FileInfo.Tempo);
            size += writer.WriteValue32(this.FileInfo.Step);
            size += writer.WriteValue32(this.FileInfo.Interval);

            return size;
        }
    }
}
