/*
 * Reads and writes a qCode information chunk made of an int32 version, a voice output byte, a DAC
 * volume control byte when the version is above 0, and any trailing bytes. The reading constructor
 * seeks to the chunk, decodes the fields in that order, keeps the leftover bytes as ExtraData,
 * marks the chunk ended and restores the stream position. Serialize writes the same layout, so the
 * version value decides the layout in both directions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class QuanenoRiffNY5QCodeInformation : ExternalRiffFormatSerializable
    {
        /// <summary>
        /// A freshly built object starts at version 1, so Serialize includes the DAC volume byte; a
        /// loaded object takes its version from the chunk instead.
        /// </summary>
        public int QCodeInformationVersion { get; internal set; } = 1;
        public VoiceOutputType VoiceOutput { get; set; } = VoiceOutputType.Pwm_Dac;
        public bool DacVolumeControl { get; set; } = default(bool);

        internal byte[] ExtraData { get; set; } = new byte[0];

        private readonly FormatException ErrorMessageException = new FormatException("not a ny5 qCode format.");

        public QuanenoRiffNY5QCodeInformation()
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
            // Written only above version 0, as the loader reads it.
            if (this.QCodeInformationVersion > 0)
                length += writer.WriteValue8(this.DacVolumeControl);
            length += writer.Write(this.ExtraData, 0, this.ExtraData.Length);

            return length;
        }

        internal QuanenoRiffNY5QCodeInformation(BinaryReader reader, RiffChunk infoChunk) : this()
        {
            try
            {
                var current = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                QCodeInformationVersion = reader.ReadInt32();
                VoiceOutput = VoiceOutputTypeConverter.Convert(reader.ReadByte());
                // For example, a version 0 chunk yields only the version and the voice byte, so a
                // following byte goes to ExtraData. At version 1 that byte becomes
                // DacVolumeControl, which is true for any nonzero value.
                if (QCodeInformationVersion > 0)
                    DacVolumeControl = reader.ReadByte() != 0;
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                }
                infoChunk.EndChunk = true;

                reader.BaseStream.Position = current;
            }
            catch
            {
                // Any read failure, such as the stream ending inside the version, is rethrown as
                // the FormatException, and the stream is left where reading stopped.
                throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Uses the same mapping as the other voice converter: 16, 17 and 18 stand for Pwm_Dac, Pwm
        /// and Dac, and anything unknown becomes Pwm_Dac in either direction.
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
