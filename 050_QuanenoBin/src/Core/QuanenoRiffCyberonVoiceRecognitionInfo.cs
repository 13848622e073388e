/*
 * Holds voice recognition settings stored in their own chunk: a record version, two strings, two
 * on/off switches and trailing bytes. Each string is stored as one length byte followed by its
 * UTF-8 bytes, and each switch as one byte in which 0 means Enable. The reading constructor reads
 * these in order, reading the Adapt switch only for version 1 and above. Serialize always writes
 * both switches.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.IO;
using System.Text;

namespace Quaneno.Bin.Core
{
    public class QuanenoRiffCyberonVoiceRecognitionInfo : ExternalRiffFormatSerializable
    {
        /// <summary>
        /// Defaults to 1 so new records include the Adapt byte that the reader expects from version
        /// 1 on.
        /// </summary>
        public int CyberonVoiceRecognitionInfoVer { get; internal set; } = 1;
        public string CyberonVoiceRecognitionFileChecksum { get; set; } = string.Empty;
        public string CyberonVoiceRecognitionFileUser { get; set; } = string.Empty;
        public SwitchType CyberonVoiceRecognitionFileRAMSaving { get; set; }
        public SwitchType CyberonVoiceRecognitionFileAdapt { get; set; }

        /// <summary>
        /// Trailing bytes from a read chunk, appended after the known fields by Serialize.
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[0];

        public QuanenoRiffCyberonVoiceRecognitionInfo() : base()
        {
        }

        internal override ChunkId ChunkId
        {
            get { return ChunkId.CyberonVoiceRecognitionInfo_Encrypt; }
        }

        public override long Serialize(RiffFileWriter writer)
        {
            var result = 0 + writer.WriteValue32(CyberonVoiceRecognitionInfoVer);

            // The length prefix is a single byte, matching the single ReadByte the reader uses for
            // each string's length.
            var stringBytes = Encoding.UTF8.GetBytes(CyberonVoiceRecognitionFileChecksum);
            result +=
                writer.WriteValue8((byte)stringBytes.Length) +
                writer.Write(stringBytes, 0, (byte)stringBytes.Length);

            stringBytes = Encoding.UTF8.GetBytes(CyberonVoiceRecognitionFileUser);
            result +=
                writer.WriteValue8((byte)stringBytes.Length) +
                writer.Write(stringBytes, 0, (byte)stringBytes.Length);

            // Enable is written as 0 and any other value as 1, which is the reverse of what the
            // reader decodes.
            result += writer.WriteValue8((byte)(CyberonVoiceRecognitionFileRAMSaving == SwitchType.Enable ? 0 : 1));
            result += writer.WriteValue8((byte)(CyberonVoiceRecognitionFileAdapt == SwitchType.Enable ? 0 : 1));

            result += writer.Write(ExtraData, 0, ExtraData.Length);

            return result;
        }

        private readonly FormatException ErrorMessageException = new FormatException("not a cyberon voice recognition format.");
        internal QuanenoRiffCyberonVoiceRecognitionInfo(BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                var savePosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                CyberonVoiceRecognitionInfoVer = reader.ReadInt32();

                // One length byte, then that many UTF-8 bytes; for example, a length byte of 3
                // followed by three bytes gives a three-byte string.
                var length = reader.ReadByte();
                var readBytes = new byte[length];
                reader.Read(readBytes, 0, length);
                CyberonVoiceRecognitionFileChecksum = Encoding.UTF8.GetString(readBytes);
                length = reader.ReadByte();
                readBytes = new byte[length];
                reader.Read(readBytes, 0, length);
                CyberonVoiceRecognitionFileUser = Encoding.UTF8.GetString(readBytes);

                // A 0 byte reads as Enable and any other byte reads as Disable.
                CyberonVoiceRecognitionFileRAMSaving = (reader.ReadByte() == 0 ? SwitchType.Enable : SwitchType.Disable);

                // VA Version 3対応
                if (CyberonVoiceRecognitionInfoVer >= 1)
                {
                    // A version 0 record has no Adapt byte, so Adapt keeps its default value.
                    CyberonVoiceRecognitionFileAdapt = (reader.ReadByte() == 0 ? SwitchType.Enable : SwitchType.Disable);
                }

                // Anything left in the chunk after the switches goes to ExtraData.
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                }
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = savePosition;
            }
            catch
            {
                // Every read failure, including a chunk too short for its fields, surfaces as this
                // format exception.
                throw ErrorMessageException;
            }
        }
    }
}
