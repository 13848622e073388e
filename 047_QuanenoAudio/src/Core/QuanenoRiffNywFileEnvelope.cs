/*
 * Reads and writes an envelope chunk, which is a list of points stored as pairs of whole numbers
 * behind a two-integer version header. The reading constructor seeks to the chunk's payload,
 * checks the major version, fills Envelopes, and then puts the stream back where the caller left
 * it. Serialize writes the same layout in the same order, so a chunk it writes can be read back by
 * the first constructor. The second constructor wraps an existing list so it can be written.
 */
namespace Quaneno.Audio.Core
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.Core.Files;
    using Quaneno.Util;
    using Version = Quaneno.Core.Version;

#pragma warning disable CA2201
    /// <summary>
    /// Quaneno NYW file Envelope format.
    /// </summary>
    internal class QuanenoRiffNywFileEnvelope : IRiffFormatSerializable
    {
        /// <summary>The error message exception.</summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno telrevan envelope format.");

        /// <summary>The format version.</summary>
        internal readonly Version Version = new Version(0, 0, 0, 0);

        /// <summary>
        /// Initializes a new instance of the <see cref="QuanenoRiffNywFileEnvelope" /> class.
        /// </summary>
        /// <param name="reader">BinaryReader class</param>
        /// <param name="infoChunk">RiffChunk class (Envelope)</param>
        /// <exception cref="FormatException">not a Quaneno telrevan envelope format.</exception>
        internal QuanenoRiffNywFileEnvelope(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // Saved so the caller's read position survives the seek into this chunk's payload;
                // it is put back only after the whole payload has been read.
                long position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                Version version = new Version(reader.ReadInt32(), reader.ReadInt32(), 0, 0);
                if (version.Major > this.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooNewFileFormat);
                }
                else if (version.Major < this.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooOldFileFormat);
                }

                Envelopes.Clear();
                // A count of zero or below leaves Envelopes empty, because the loop body never
                // runs.
                var envelopeCount = reader.ReadInt32();

                for (int i = 0; i < envelopeCount; i++)
                {
                    // Each point is stored as two 32-bit integers, X then Y, so coordinates read
                    // back never have a fractional part.
                    Envelopes.Add(new PointF(reader.ReadInt32(), reader.ReadInt32()));
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch (FaultException<FileFormatErrorCode> faultException)
            {
                // Version failures keep their FileFormatErrorCode, so callers can tell a too-new
                // file from a too-old one. Any other failure, such as the stream ending in the
                // middle of a point, is reported as the shared FormatException.
                throw new FaultException<FileFormatErrorCode>(faultException.Code);
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                if (new object[] { Envelopes }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }
#pragma warning restore CA2201

        /// <summary>Initializes a new instance of the <see cref="QuanenoRiffNywFileEnvelope" /> class.</summary>
        /// <param name="envelopes">envelopes.</param>
		internal QuanenoRiffNywFileEnvelope(List<PointF> envelopes)
        {
            // Keeps the caller's list itself, so later changes to that list show up in what
            // Serialize writes.
            Envelopes = envelopes;
        }

        /// <summary>Gets or sets the Envelopes.</summary>
        internal List<PointF> Envelopes
        {
            get;
            set;
        } = new List<PointF>();

        /// <summary>This function serialize the class content by using specific format.</summary>
        /// <param name="writer">RiffFileWriter class.</param>
        /// <returns>The size of bytes to be serialized.</returns>
        public long Serialize(RiffFileWriter writer)
        {
            long size = 0;
            size += writer.WriteValue32(this.Version.Major);
            size += writer.WriteValue32(this.Version.Minor);
            // Layout is major, minor and point count, then X and Y for each point; the reading
            // constructor expects exactly this order.
            size += writer.WriteValue32(Envelopes.Count);

            foreach (var envelope in Envelopes)
            {
                // The cast truncates toward zero, so a point of (2.7, -1.5) is written as (2, -1).
                size += writer.WriteValue32((int)envelope.X);
                size += writer.WriteValue32((int)envelope.Y);
            }

            return size;
        }
    }
}
