/*
 * Reads and writes a segment chunk: a version header, a count, then that many 32-bit integers kept
 * in Segments. Reading seeks into the chunk payload, rejects a mismatched major version, reads the
 * values in order and restores the caller's stream position. Serialize produces the same layout,
 * so the chunk round-trips unchanged. The list constructor wraps existing values for writing.
 */
namespace Quaneno.Audio.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.Core.Files;
    using Quaneno.Util;
    using Version = Quaneno.Core.Version;

#pragma warning disable CA2201
    /// <summary>
    /// Quaneno NYW file Segment format.
    /// </summary>
    internal class QuanenoRiffNywFileSegment : IRiffFormatSerializable
    {
        /// <summary>The error message exception.</summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno telrevan segment format.");

        /// <summary>The format version.</summary>
        internal readonly Version Version = new Version(0, 0, 0, 0);

        /// <summary>
        /// Initializes a new instance of the <see cref="QuanenoRiffNywFileSegment" /> class.
        /// </summary>
        /// <param name="reader">BinaryReader class</param>
        /// <param name="infoChunk">RiffChunk class (Segment)</param>
        /// <exception cref="FormatException">not a Quaneno telrevan segment format.</exception>
        internal QuanenoRiffNywFileSegment(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                long position = reader.BaseStream.Position;
                // The caller's position is saved first and restored at the end, so parsing this
                // chunk does not disturb the outer chunk walk.
                reader.BaseStream.Position = infoChunk.StreamPosition;

                Version version = new Version(reader.ReadInt32(), reader.ReadInt32(), 0, 0);
                // Only the major part matters; with a major of 0 here, a file claiming major 2
                // fails as too new no matter what its minor is.
                if (version.Major > this.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooNewFileFormat);
                }
                else if (version.Major < this.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooOldFileFormat);
                }

                Segments.Clear();
                // A count of zero or below leaves Segments empty. A count larger than the data
                // that remains makes ReadInt32 run past the end, which is reported as the
                // FormatException.
                var segmentCount = reader.ReadInt32();

                for (int i = 0; i < segmentCount; i++)
                {
                    // Values keep their file order; duplicates and negative values are stored as
                    // read.
                    Segments.Add(reader.ReadInt32());
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch (FaultException<FileFormatErrorCode> faultException)
            {
                // Version faults keep their code; all other errors become the shared segment
                // FormatException.
                throw new FaultException<FileFormatErrorCode>(faultException.Code);
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                if (new object[] { Segments }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }
#pragma warning restore CA2201

        /// <summary>Initializes a new instance of the <see cref="QuanenoRiffNywFileSegment" /> class.</summary>
        /// <param name="segments">segments.</param>
		internal QuanenoRiffNywFileSegment(List<int> segments)
        {
            // Shares the caller's list, so values added to it later are included when Serialize
            // runs.
            Segments = segments;
        }

        /// <summary>Gets or sets the Segments.</summary>
        internal List<int> Segments
        {
            get;
            set;
        } = new List<int>();

        /// <summary>This function serialize the class content by using specific format.</summary>
        /// <param name="writer">RiffFileWriter class.</param>
        /// <returns>The size of bytes to be serialized.</returns>
        public long Serialize(RiffFileWriter writer)
        {
            long size = 0;
            size += writer.WriteValue32(this.Version.Major);
            size += writer.WriteValue32(this.Version.Minor);
            // The count goes before the values so the reading loop knows how many integers follow.
            // For Segments [10, 20], the chunk is 0, 0, 2, 10, 20.
            size += writer.WriteValue32(Segments.Count);

            // The write size for each value is added to the running total.
            size += Segments.Sum((int segment) => writer.WriteValue32(segment));

            return size;
        }
    }
}
