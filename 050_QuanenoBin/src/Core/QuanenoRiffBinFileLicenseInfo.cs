/*
 * Reads and writes license information as a series of child chunks, one per license.
 * QuanenoRiffBinFileLicenseInfo finds the children carrying the license chunk ID and builds a
 * QuanenoRiffBinFileLicense from each. It then wraps the resulting licenses in a
 * LicenseInformation. Serializing goes the other way, writing each license as its own list chunk.
 * QuanenoRiffBinFileLicense holds one license record: a format version, an ID, a company name and
 * a license name, an end date, and any trailing bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffBinFileLicenseInfo : IRiffFormatSerializable
    {
        public LicenseInformation BinFileLicenseInfo { get; internal set; }

        internal QuanenoRiffBinFileLicenseInfo(LicenseInformation binFileLimitInfo)
        {
            BinFileLicenseInfo = binFileLimitInfo;
        }

        /// <summary>
        /// Each instance holds one exception object that is thrown for every failure in the reading
        /// constructor.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno license bin file format.");
        internal QuanenoRiffBinFileLicenseInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                var savePosition = reader.BaseStream.Position;
                // Each child license reader seeks to its own chunk, so this move matters mainly
                // for the restore at the end.
                reader.BaseStream.Position = infoChunk.StreamPosition;

                var licenses = new List<QuanenoLicense>();
                List<RiffChunk> chunks;
                // When chunks comes back null, the loop below is skipped and the result is an
                // empty LicenseInformation rather than an error.
                infoChunk.Chunks.TryGetChunks(ChunkId.License.GetDescription(), out chunks);

                if (chunks != null)
                {
                    // Each child constructor saves and restores the reader position itself, which
                    // lets them run one after another on the shared reader.
                    licenses.AddRange(chunks.Select(chunk => new QuanenoRiffBinFileLicense(reader, chunk).License));
                }

                BinFileLicenseInfo = new LicenseInformation(licenses);

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = savePosition;
            }
            catch
            {
                // A failure in any one license turns the whole license info read into this outer
                // format exception.
                throw ErrorMessageException;
            }
            finally
            {
                // BinFileLicenseInfo is null here only when a throw happened before its
                // assignment.
                if (new object[] { BinFileLicenseInfo }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        public long Serialize(RiffFileWriter writer)
        {
            // Writes each license as a list chunk under the license ID and returns the summed
            // sizes; an empty LicenseInformation writes nothing and returns 0.
            return BinFileLicenseInfo.Sum(license => writer.WriteListChunkBy(ChunkId.License.GetDescription(), new QuanenoRiffBinFileLicense(license)));
        }
    }

    internal class QuanenoRiffBinFileLicense : IRiffFormatSerializable
    {
        /// <summary>
        /// Default record with empty strings and DateTime.MaxValue; the reading constructor
        /// overwrites its fields in place.
        /// </summary>
        public QuanenoLicense License { get; internal set; } = new QuanenoLicense(string.Empty, string.Empty, string.Empty, DateTime.MaxValue);
        internal QuanenoRiffBinFileLicense(QuanenoLicense license)
        {
            License = license;
        }
        private readonly FormatException ErrorMessageException = new FormatException("not a license format.");
        internal QuanenoRiffBinFileLicense(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                var savePosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                License.FormateVersion = reader.ReadInt32();
                License.ID = BinFiles.ReadString(reader);
                License.CompanyName = BinFiles.ReadString(reader);
                License.LicenseName = BinFiles.ReadString(reader);
                // The end date is stored in DateTime.ToBinary's 64-bit form, which keeps the
                // DateTimeKind along with the ticks.
                License.EndDateTime = DateTime.FromBinary(reader.ReadInt64());
                // Bytes past the known fields are kept in ExtraData so Serialize can append them
                // again.
                if (infoChunk.Length + infoChunk.StreamPosition > reader.BaseStream.Position)
                {
                    License.ExtraData = reader.ReadBytes((int)(infoChunk.Length + infoChunk.StreamPosition - reader.BaseStream.Position));
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = savePosition;
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { License }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        public long Serialize(RiffFileWriter writer)
        {
            // Writes the fields in the same order the reading constructor reads them, and ToBinary
            // is paired with FromBinary for the end date.
            return writer.WriteValue32(License.FormateVersion) +
                writer.WriteString(License.ID) +
                writer.WriteString(License.CompanyName) +
                writer.WriteString(License.LicenseName) +
                writer.WriteValue64(License.EndDateTime.ToBinary()) +
                writer.Write(License.ExtraData, 0, License.ExtraData.Length);
        }
    }
}
