/*
 * Holds a reader limit stored in a RIFF chunk as an Int32 format version, a UInt64 limit version
 * and then any remaining bytes. The remaining bytes are kept as ExtraData so they are written back
 * unchanged. The reading constructor seeks to the chunk and restores the stream position
 * afterwards, turning any read failure into a FormatException.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.IO;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// represents the encrypted reader limit.
    /// </summary>
    public class QuanenoRiffEncodedSourceReaderLimitInformation : IExternalRiffSerializable, IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException( "not a encoded source reader limit format." );

        public QuanenoRiffEncodedSourceReaderLimitInformation ( ) {
        }

        internal QuanenoRiffEncodedSourceReaderLimitInformation ( BinaryReader reader, RiffChunk infoChunk )
            : this() {

            try {
                var mark = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                this.FormatVersion = reader.ReadInt32();
                this.LimitVersion = reader.ReadUInt64();

                // A 12-byte chunk holds just the two fixed fields and leaves ExtraData empty.
                if ( reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length ) {
                    this.ExtraData = reader.ReadBytes( (Int32)( infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position ) );
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = mark;

            } catch {
                throw this.ErrorMessageException;
            }
        }

        public Int32 FormatVersion {
            get;
            internal set;
        }

        internal Byte[] ExtraData { get; set; } = new Byte[ 0 ];

        /// <summary>
        /// Limit version of the reader.
        /// </summary>
        public UInt64 LimitVersion {
            get;
            set;
        }

        /// <summary>
        /// Writes the fields in the order the constructor reads them and returns the byte total.
        /// </summary>
        public Int64 Serialize ( RiffFileWriter writer ) {
            var index = 0L;

            index += writer.WriteValue32( FormatVersion );
            index += writer.WriteValue64( this.LimitVersion );

            index += writer.Write( this.ExtraData, 0, this.ExtraData.Length );
            return index;
        }

        /// <summary>
        /// The chunk id is the description text of the matching ChunkId value.
        /// </summary>
        public String GetChunkId ( ) {
            return EnumEx.GetDescription( ChunkId.ReaderVersionLimit_Encrypt );
        }
    }
}
