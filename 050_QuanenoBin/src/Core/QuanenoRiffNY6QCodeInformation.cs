/*
 * Reads and writes a qCode information chunk holding an int32 version, one LDO setting byte and
 * any trailing bytes. The reading constructor seeks to the chunk, decodes the LDO byte through
 * LDOConverter, keeps the remaining chunk bytes as ExtraData, marks the chunk ended and restores
 * the caller's stream position. Serialize writes the same fields in that order. Unlike the NY5
 * variant, the layout here does not change with the version.
 */
using System;
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class QuanenoRiffNY6QCodeInformation : ExternalRiffFormatSerializable
    {
        public int QCodeInformationVersion { get; internal set; }
        public LDOType LDOSetting { get; set; } = LDOType.Initial_Enable_Sleep_Disable;

        internal byte[] ExtraData { get; set; } = new byte[0];

        private readonly FormatException ErrorMessageException = new FormatException("not a ny6 qCode format.");

        public QuanenoRiffNY6QCodeInformation()
        {
        }

        internal override ChunkId ChunkId
        {
            get { return ChunkId.QCodeInfo_Encrypt; }
        }

        public override long Serialize(RiffFileWriter writer)
        {
            long length = 0;

            length += writer.WriteValue32(this.QCodeInformationVersion);
            length += writer.WriteValue8(LDOConverter.Convert(this.LDOSetting));
            length += writer.Write(this.ExtraData, 0, this.ExtraData.Length);

            return length;
        }

        internal QuanenoRiffNY6QCodeInformation(BinaryReader reader, RiffChunk infoChunk) : this()
        {
            try
            {
                var current = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                QCodeInformationVersion = reader.ReadInt32();
                LDOSetting = LDOConverter.Convert(reader.ReadByte());
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                }
                infoChunk.EndChunk = true;

                reader.BaseStream.Position = current;
            }
            catch
            {
                // Any exception while reading is rethrown as the FormatException, and in that case
                // the stream position is not restored.
                throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Maps LDO settings to the bytes 0, 1 and 2 and back, with Initial_Enable_Sleep_Disable as
        /// the fallback. A byte of 2 reads as Always_Disable, while a byte of 7 reads as the
        /// default and is written back as 1.
        /// </summary>
        internal static class LDOConverter
        {
            private static LDOType DEFAULT_VALUE
            {
                get { return LDOType.Initial_Enable_Sleep_Disable; }
            }

            /// <summary>
            /// Each read of this property builds a new dictionary with the same three pairs, so a
            /// single Convert call builds it more than once.
            /// </summary>
            private static System.Collections.Generic.Dictionary<LDOType, byte> COLLECTION
            {
                get
                {
                    return new System.Collections.Generic.Dictionary<LDOType, byte>(){
                        { LDOType.Always_Enable, (byte)0},
                        { LDOType.Initial_Enable_Sleep_Disable, (byte)1},
                        { LDOType.Always_Disable, (byte)2}
                    };
                }
            }

            internal static byte Convert(LDOType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }
            internal static LDOType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var kvPair in COLLECTION)
                    {
                        if (kvPair.Value == value)
                        {
                            return kvPair.Key;
                        }
                    }
                }
                return DEFAULT_VALUE;
            }
        }
    }
}
