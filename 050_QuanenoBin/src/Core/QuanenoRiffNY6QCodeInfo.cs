/*
 * Reads and writes the QCodeInfo_Encrypt chunk as a 32-bit version, a one-byte LDO setting code
 * and any trailing bytes. The nested converter maps LDOType to byte codes 0x00 to 0x02 and back,
 * falling back to Initial_Enable_Sleep_Disable. The reading constructor seeks to the chunk, reads
 * the fields in Serialize's order, keeps the rest as ExtraData and restores the stream position.
 */
namespace Quaneno.Bin.Core
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using Quaneno.Core;
    using Quaneno.Bin.Core.Options;

    public class QuanenoRiffNY6QCodeInfo : ExternalRiffFormatSerializable
    {
        internal static class LDOConverter
        {
            private static LDOType DEFAULT_VALUE { get { return LDOType.Initial_Enable_Sleep_Disable; } }
            /// <summary>
            /// The getter builds a new dictionary on every access, so each lookup below works on a
            /// fresh copy of the same three pairs.
            /// </summary>
            private static Dictionary<LDOType, byte> COLLECTION
            {
                get
                {
                    return new Dictionary<LDOType, byte>()
                        {
                            { LDOType.Always_Enable, 0x00 },
                            { LDOType.Initial_Enable_Sleep_Disable, 0x01 },
                            { LDOType.Always_Disable, 0x02 }
                        };
                }
            }
            internal static byte Convert(LDOType value)
            {
                // An unmapped LDOType is written as 0x01.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }
            internal static LDOType Convert(byte value)
            {
                // An unknown byte, such as 0x07, reads as Initial_Enable_Sleep_Disable.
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

        public LDOType LDOSetting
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
        /// QCodeInfoVer is left at 0; only the LDO setting and an empty ExtraData are set.
        /// </summary>
        public QuanenoRiffNY6QCodeInfo()
        {
            this.LDOSetting = LDOType.Initial_Enable_Sleep_Disable;

            this.ExtraData = new byte[0];
        }

        internal override ChunkId ChunkId
        {
            get { return ChunkId.QCodeInfo_Encrypt; }
        }

        readonly FormatException ErrorMessageException = new FormatException("not a ny6 qCode format.");
        public override long Serialize(RiffFileWriter writer)
        {
            long fileLength = 0;

            fileLength = fileLength + writer.WriteValue32(this.QCodeInfoVer);

            fileLength = fileLength + writer.WriteValue8(LDOConverter.Convert(this.LDOSetting));

            fileLength = fileLength + writer.Write(this.ExtraData, 0, this.ExtraData.Length);

            return fileLength;
        }

        internal QuanenoRiffNY6QCodeInfo(BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                var currentPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                this.QCodeInfoVer = reader.ReadInt32();

                this.LDOSetting = LDOConverter.Convert(reader.ReadByte());

                // Example: a chunk of length 7 consumes 4+1 bytes, so 2 go to ExtraData; a length
                // of 5 leaves ExtraData empty.
                if (reader.BaseStream.Position < (infoChunk.StreamPosition + infoChunk.Length))
                {
                    this.ExtraData = reader.ReadBytes((int)((infoChunk.StreamPosition + infoChunk.Length) - reader.BaseStream.Position));
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = currentPosition;
            }
            catch
            {
                // Any read failure, including a short stream, becomes this FormatException.
                throw this.ErrorMessageException;
            }
        }

    }
}
