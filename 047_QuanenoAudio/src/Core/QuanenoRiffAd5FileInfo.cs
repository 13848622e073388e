/*
 * Reads and writes the info chunk of a Quaneno ad5 RIFF file. The chunk holds a UInt16 minor
 * version, a UInt16 major version and an Int32 sample rate, and any remaining bytes are kept as
 * ExtraData. The reading constructor seeks to the chunk, fills an Ad5FileInfo and restores the
 * stream position. Serialize writes the same fields in the same order and returns the byte count.
 * A major version other than the supported one raises a FaultException code, and any other read
 * failure becomes a FormatException.
 */
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// QuanenoRiffAd5FileInfo structure.
    /// </summary>
    internal class QuanenoRiffAd5FileInfo : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException( "not a Quaneno ad5 encoded audioSource audio source format." );

        /// <summary>
        /// File Information.
        /// </summary>
        public Ad5FileInfo FileInfo { get; internal set; } = new Ad5FileInfo();

        internal QuanenoRiffAd5FileInfo ( BinaryReader reader, RiffChunk infoChunk ) {
            try {

                var mark = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                this.FileInfo.FileFormatVersion.Minor = reader.ReadUInt16();
                this.FileInfo.FileFormatVersion.Major = reader.ReadUInt16();

                //file version validation processing
                if ( this.FileInfo.FileFormatVersion.Major > this.FileInfo.Version.Major ) {
                    // Only the major version must match exactly; the minor version is stored but
                    // not checked.
                    throw new FaultException<FileFormatErrorCode>( FileFormatErrorCode.VersionTooHigh );
                } else if ( this.FileInfo.FileFormatVersion.Major < this.FileInfo.Version.Major ) {
                    throw new FaultException<FileFormatErrorCode>( FileFormatErrorCode.VersionTooLow );
                }

                this.FileInfo.SamplesPerSecond = reader.ReadInt32();

                // Bytes after the fixed fields are kept so Serialize writes them back. An 8-byte
                // chunk holds only the fixed fields and leaves ExtraData as it was.
                if ( reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length ) {
                    this.FileInfo.ExtraData = reader.ReadBytes( (Int32)( infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position ) );
                }

                infoChunk.EndChunk = true;

                // Restoring the saved position leaves the caller's reading position unchanged.
                reader.BaseStream.Position = mark;

            } catch ( FaultException<FileFormatErrorCode> ex ) {
                // Version errors keep their code instead of falling into the general catch below,
                // which turns failures into the FormatException.
                throw new FaultException<FileFormatErrorCode>( ex.Code );
            } catch {
                throw this.ErrorMessageException;
            } finally {
                if ( new Object[] { this.FileInfo.FileFormatVersion, this.FileInfo.SamplesPerSecond }.Any( obj => obj == null ) ) {
                    throw this.ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// Constructor of QuanenoRiffAd5FileInfo.
        /// </summary>
        /// <param name="fileInfo">File Information.</param>
        internal QuanenoRiffAd5FileInfo ( Ad5FileInfo fileInfo ) {
            this.FileInfo = fileInfo;
        }

        public Int64 Serialize ( RiffFileWriter writer ) {
            var index = 0L;

            index += writer.WriteValue16( (UInt16)this.FileInfo.FileFormatVersion.Minor );
            index += writer.WriteValue16( (UInt16)this.FileInfo.FileFormatVersion.Major );
            index += writer.WriteValue32( this.FileInfo.SamplesPerSecond );

            // ExtraData is written last and must not be null.
            index += writer.Write( this.FileInfo.ExtraData, 0, this.FileInfo.ExtraData.Length );
            return index;
        }
    }
}
