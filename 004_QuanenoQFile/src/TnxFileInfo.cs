/*
 * Carries the Tnx format version as two UInt16 values. A new instance takes the built-in version,
 * which the writer stores in the info chunk. Reading accepts a file only when its major number
 * equals the built-in major, and keeps the file's minor number, which selects the optional fields
 * in TnxGuiInfo.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;

namespace Quaneno.QFile
{
    /// <summary>
    /// Tnxのファイル情報クラスです。
    /// </summary>
    public class TnxFileInfo : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException =
            new FormatException("not a tnx file format.");

        /// <summary>
        /// ファイルフォーマットバージョンを取得します。
        /// </summary>
        public Quaneno.Core.Version FormatVersion { get; private set; } = new Quaneno.Core.Version(0, 0, 0, 0);

        private readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0, 4, 0, 0);

        /// <summary>
        /// 初期化します
        /// </summary>
        public TnxFileInfo()
        {
            Initialization();
        }

        internal TnxFileInfo(BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                var lastStremPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // Minor comes before major in the stream, and Serialize writes them in the same
                // order.
                this.FormatVersion.Minor = reader.ReadUInt16();
                this.FormatVersion.Major = reader.ReadUInt16();

                // Only the major number is compared, so any minor value with a matching major is
                // accepted and kept.
                if (this.FormatVersion.Major > Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.NewerVersion);
                }
                if (this.FormatVersion.Major < Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.OldVersion);
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = lastStremPosition;
            }
            catch (FaultException<FileFormatErrorCode> e)
            {
                // Rethrows the version fault with its code. Any other read failure becomes the
                // fixed FormatException.
                throw new FaultException<FileFormatErrorCode>(e.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { FormatVersion }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        private void Initialization()
        {
            // Copies only major and minor from the built-in version, so a newly written info chunk
            // always carries the current pair.
            this.FormatVersion = new Quaneno.Core.Version(Version.Major, Version.Minor, 0, 0);
        }

        public long Serialize(RiffFileWriter writer)
        {
            int result = 0;
            result += writer.WriteValue16((ushort) this.FormatVersion.Minor);
            result += writer.WriteValue16((ushort) this.FormatVersion.Major);
            return result;
        }
    }
}
