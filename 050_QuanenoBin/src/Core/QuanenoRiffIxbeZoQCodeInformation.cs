/*
 * Reads and writes the qCode information chunk: an int32 version, one voice output byte and
 * whatever bytes follow. The reading constructor seeks to the chunk start, decodes the fields
 * through VoiceOutputTypeConverter and keeps the leftover bytes as ExtraData. It then marks the
 * chunk ended and puts the stream back where it was. Serialize emits the same fields in the same
 * order, so bytes the code does not interpret survive a load and save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class QuanenoRiffIxbeZoQCodeInformation : ExternalRiffFormatSerializable
    {
        public int QCodeInformationVersion { get; internal set; }
        public VoiceOutputType VoiceOutput { get; set; } = VoiceOutputType.Pwm_Dac;

        internal byte[] ExtraData { get; set; } = new byte[0];

        private readonly FormatException ErrorMessageException = new FormatException("not a NY5+ qCode format.");

        public QuanenoRiffIxbeZoQCodeInformation()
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
            length += writer.WriteValue8(VoiceOutputTypeConverter.Convert(this.VoiceOutput));
            length += writer.Write(this.ExtraData, 0, this.ExtraData.Length);

            return length;
        }

        internal QuanenoRiffIxbeZoQCodeInformation(BinaryReader reader, RiffChunk infoChunk) : this()
        {
            try
            {
                // The caller's stream position is saved here and restored only when reading
                // succeeds; any exception is replaced by the FormatException.
                var current = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                QCodeInformationVersion = reader.ReadInt32();
                VoiceOutput = VoiceOutputTypeConverter.Convert(reader.ReadByte());
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                }
                infoChunk.EndChunk = true;

                reader.BaseStream.Position = current;
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Maps voice output values to the bytes 16, 17 and 18 and back, falling back to Pwm_Dac in
        /// both directions. A read byte of 17 gives Pwm, while a byte such as 5 gives Pwm_Dac and
        /// is written back as 16, so an unknown byte is not kept.
        /// </summary>
        internal static class VoiceOutputTypeConverter
        {
            private static VoiceOutputType DEFAULT_VALUE
            {
                get { return VoiceOutputType.Pwm_Dac; }
            }

            private static readonly Dictionary<VoiceOutputType, byte> COLLECTION = new Dictionary<VoiceOutputType, byte>(){
                { VoiceOutputType.Pwm_Dac, (byte)16},
                { VoiceOutputType.Pwm, (byte)17},
                { VoiceOutputType.Dac, (byte)18}
            };

            internal static byte Convert(VoiceOutputType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }
            internal static VoiceOutputType Convert(byte value)
            {
                // The three mapped bytes are distinct, so the scan returns the single key that
                // matches.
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
