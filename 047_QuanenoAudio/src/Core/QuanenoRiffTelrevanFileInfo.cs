/*
 * Reads and writes the file info chunk: format major, format minor, then a sync count byte. Unlike
 * the per-item chunks, the version read is stored in FileInfo.FileFormatVersion and compared
 * against FileInfo.Version. Serialize writes the stored FileFormatVersion back, so saving after a
 * load writes the version the file was read with.
 */
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;
using System.IO;
using System.Linq;

namespace Quaneno.Audio.Core
{
    internal class QuanenoRiffTelrevanFileInfo : IRiffFormatSerializable
    {
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a Quaneno telrevan format.");

        internal QuanenoRiffTelrevanFileInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                var lastPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                // Major is checked before Minor is read, so a file with a different major version
                // fails after four bytes.
                this.FileInfo.FileFormatVersion.Major = reader.ReadInt32();
                if (this.FileInfo.FileFormatVersion.Major > this.FileInfo.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FileFormatNewer);
                }
                else if (this.FileInfo.FileFormatVersion.Major < this.FileInfo.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FileFormatOlder);
                }

                this.FileInfo.FileFormatVersion.Minor = reader.ReadInt32();
                // Only one byte is read, so a sync count above 255 cannot be represented in this
                // chunk.
                this.FileInfo.SyncCount = reader.ReadByte();

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = lastPosition;
            }
            catch (FaultException<FileFormatErrorCode> ex)
            {
                throw new FaultException<FileFormatErrorCode>(ex.Code);
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                new object[] { this.FileInfo.FileFormatVersion, this.FileInfo.SyncCount }.Any(obj => obj == null).ThrowIfTrue(this.ErrorMessageException);
            }
        }

        /// <summary>
        /// Uses the supplied info object itself, replacing the inline new instance.
        /// </summary>
        internal QuanenoRiffTelrevanFileInfo(TelrevanFileInfo fileInfo)
        {
            this.FileInfo = fileInfo;
        }

        /// <summary>
        /// The initializer runs before either constructor body, so the reading constructor fills a
        /// fresh TelrevanFileInfo.
        /// </summary>
        internal TelrevanFileInfo FileInfo { get; set; } = new TelrevanFileInfo();

        public long Serialize(RiffFileWriter writer)
        {
            long size = 0;
            size = size + writer.WriteValue32(this.FileInfo.FileFormatVersion.Major);
            size = size + writer.WriteValue32(this.FileInfo.FileFormatVersion.Minor);
            // Writes one byte, matching the single ReadByte in the reading constructor.
            size = size + writer.WriteValue8(this.FileInfo.SyncCount);

            return size;
        }
    }
}
