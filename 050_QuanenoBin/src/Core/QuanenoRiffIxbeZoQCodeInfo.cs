/*
 * Reads and writes the QCodeInfo_Encrypt chunk as a 32-bit version, a one-byte voice output code
 * and any trailing bytes. The nested converter maps VoiceOutputType to its byte code and back. The
 * reading constructor seeks to the chunk and reads the fields in the order Serialize writes them.
 * It keeps the rest of the chunk as ExtraData so Serialize writes it back unchanged, then returns
 * the stream to its earlier position.
 */
namespace Quaneno.Bin.Core
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using Quaneno.Core;
    using Quaneno.Bin.Core.Options;

    public class QuanenoRiffIxbeZoQCodeInfo : ExternalRiffFormatSerializable
    {
        internal static class VoiceOutputTypeConverter
        {
            private static VoiceOutputType DEFAULT_VALUE { get { return VoiceOutputType.Pwm_Dac; } }
            private static readonly Dictionary<VoiceOutputType, byte> COLLECTION =
                new Dictionary<VoiceOutputType, byte>()
                    {
                        { VoiceOutputType.Pwm_Dac, 0x10 },
                        { VoiceOutputType.Pwm, 0x11 },
                        { VoiceOutputType.Dac, 0x12 }
                    };
            internal static byte Convert(VoiceOutputType value)
            {
                // An enum value missing from the table is written as the default's code, 0x10.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }
            internal static VoiceOutputType Convert(byte value)
            {
                // Reverse lookup by scanning the pairs; a byte with no entry, for example 0x05,
                // reads as Pwm_Dac.
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var item in COLLECTION)
                    {
                        if (item.Value == value) { return item.Key; }
                    }
                }

                return DEFAULT_VALUE;
            }
        }

        public VoiceOutputType VoiceOutput
        {
            get;
            set;
        }

        public Int32 QCodeInfoVer
        {
            get;
            internal set;
        }

        internal byte[] ExtraData
        {
            get;
            set;
        }

        /// <summary>
        /// QCodeInfoVer is left at 0 here; ExtraData starts empty so Serialize adds nothing after
        /// the fields.
        /// </summary>
        public QuanenoRiffIxbeZoQCodeInfo()
        {
            this.VoiceOutput = VoiceOutputType.Pwm_Dac;

            this.ExtraData = new byte[0];
        }

        internal override ChunkId ChunkId
        {
            get { return ChunkId.QCodeInfo_Encrypt; }
        }

        readonly FormatException ErrorMessageException = new FormatException("not a NY5+ qCode format.");
        public override long Serialize(RiffFileWriter writer)
        {
            // Sums the counts returned by each writer call, in the same field order the reading
            // constructor expects.
            long fileLength = 0;

            fileLength = fileLength + writer.WriteValue32(this.QCodeInfoVer);

            fileLength = fileLength + writer.WriteValue8(VoiceOutputTypeConverter.Convert(this.VoiceOutput));

            fileLength = fileLength + writer.Write(this.ExtraData, 0, this.ExtraData.Length);

            return fileLength;
        }

        internal QuanenoRiffIxbeZoQCodeInfo(BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                var currentPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                this.QCodeInfoVer = reader.ReadInt32();

                this.VoiceOutput = VoiceOutputTypeConverter.Convert(reader.ReadByte());

                // Example: a chunk at position 100 with length 9 leaves the reader at 105 after
                // the version and code, so the last 4 bytes become ExtraData.
                if (reader.BaseStream.Position < (infoChunk.StreamPosition + infoChunk.Length))
                {
                    this.ExtraData = reader.ReadBytes((int)((infoChunk.StreamPosition + infoChunk.Length) - reader.BaseStream.Position));
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = currentPosition;
            }
            catch
            {
                // Any failure, including reading past the stream end, surfaces as the same
                // FormatException, and the stream position is then not restored.
                throw this.ErrorMessageException;
            }
        }

    }
}
