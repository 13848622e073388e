/*
 * Reads and writes the QCodeInfo_Encrypt chunk as a 32-bit version, a one-byte voice output code,
 * a DAC volume flag byte when the version is above 0, and any trailing bytes. The nested converter
 * maps VoiceOutputType to its byte code and back, with Pwm_Dac as the fallback. The reading
 * constructor starts from the defaults and seeks to the chunk. It then reads the fields in
 * Serialize's order, keeps the remainder as ExtraData and restores the stream position.
 */
namespace Quaneno.Bin.Core
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using Quaneno.Core;
    using Quaneno.Bin.Core.Options;

    public class QuanenoRiffNY5QCodeInfo : ExternalRiffFormatSerializable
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
                // An unmapped enum value is written as 0x10, the default's code.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }
            internal static VoiceOutputType Convert(byte value)
            {
                // A byte with no entry, such as 0x20, reads as Pwm_Dac.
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

        public bool DacVolumeControl
        {
            get;
            set;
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

        public QuanenoRiffNY5QCodeInfo()
        {
            // New instances start at version 1, so Serialize includes the DAC volume flag by
            // default.
            this.QCodeInfoVer = 1;
            this.VoiceOutput = VoiceOutputType.Pwm_Dac;

            this.ExtraData = new byte[0];
        }

        internal override ChunkId ChunkId
        {
            get { return ChunkId.QCodeInfo_Encrypt; }
        }

        readonly FormatException ErrorMessageException = new FormatException("not a ny5 qCode format.");
        /// <summary>
        /// The DAC volume flag is written only when the version is above 0. The reader only takes it
        /// when the version is above 0.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
        {
            long fileLength = 0;

            fileLength = fileLength + writer.WriteValue32(this.QCodeInfoVer);

            fileLength = fileLength + writer.WriteValue8(VoiceOutputTypeConverter.Convert(this.VoiceOutput));
            if (this.QCodeInfoVer > 0)
            {
                fileLength = fileLength + writer.WriteValue8(this.DacVolumeControl);
            }

            fileLength = fileLength + writer.Write(this.ExtraData, 0, this.ExtraData.Length);

            return fileLength;
        }

        internal QuanenoRiffNY5QCodeInfo(BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                var currentPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                // The version read here decides whether the next byte after the voice code is the
                // DAC flag.
                this.QCodeInfoVer = reader.ReadInt32();

                this.VoiceOutput = VoiceOutputTypeConverter.Convert(reader.ReadByte());

                // With version 0 the flag is not read and keeps its default false.
                if (this.QCodeInfoVer > 0)
                {
                    this.DacVolumeControl = reader.ReadByte() != 0x00 ? true : false;
                }


                // Example: version 1 in a chunk of length 8 consumes 4+1+1 bytes, leaving 2 for
                // ExtraData; version 0 would leave 3.
                if (reader.BaseStream.Position < (infoChunk.StreamPosition + infoChunk.Length))
                {
                    this.ExtraData = reader.ReadBytes((int)((infoChunk.StreamPosition + infoChunk.Length) - reader.BaseStream.Position));
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = currentPosition;
            }
            catch
            {
                // Any read failure becomes this FormatException, and the stream position is not
                // restored.
                throw this.ErrorMessageException;
            }
        }

    }
}
