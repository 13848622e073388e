/*
 * Extends the encode record with tone-file settings: per-algorithm flags, channel count, output
 * sample rate, system clock, pitch-shift range, a MIDI program define, an embedded-flash flag and
 * warning messages. Serialize writes these after the base fields, and Deserialize reads them back
 * in the same fixed order, so the two must change together. Enum values go through private
 * converter tables that map each value to a one-byte code. SPIAccessMode is not in the stream;
 * only LoadRecord carries it across. LoadRecord copies every field from another record.
 */
using System;
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core
{
    // Tone file

    internal class ToneFileEncodeRecord : EncodeRecord
    {
        #region Property

        internal System.Collections.Generic.Dictionary<VoiceEncodingAlgorithm, bool> TimbreAlgorithm { get; set; }
        internal byte ChannelCount { get; set; }
        internal int OutputSampleRate { get; set; }
        internal OscillatorClockType SystemClock { get; set; }
        internal byte PitchShiftRange { get; set; }
        internal SPIFlashModeType SPIAccessMode { get; set; }
        internal bool IsEmbeddedFlash { get; set; }
        internal string MidiProgramDecodeDefine { get; set; } = string.Empty;

        internal System.Collections.Generic.List<string> WarningMessage { get; set; } = new System.Collections.Generic.List<string>();

        /// <summary>
        /// All four fields must be set. An empty but non-null dictionary still counts, but
        /// Deserialize creates the dictionary only when at least one algorithm is read.
        /// </summary>
        internal bool HasData => this.TimbreAlgorithm != null && this.ChannelCount != 0 && this.OutputSampleRate != 0 && this.SystemClock != 0;

        #endregion

        #region Constructor

        internal ToneFileEncodeRecord()
        {
        }

        internal ToneFileEncodeRecord(BinaryReader reader, RiffChunk chunk) : base(reader, chunk)
        {
        }

        #endregion

        #region Override method

        internal override bool Deserialize(BinaryReader reader)
        {
            // If the base fields fail to read, nothing more is read and false is returned.
            if (!base.Deserialize(reader))
            {
                return false;
            }
            else
            {
                // Layout: an int32 algorithm count, then one code byte and one flag byte per
                // algorithm.
                var count = reader.ReadInt32();
                for (var iterator = 0; iterator < count; iterator++)
                {
                    var key = VoiceEncodingAlgorithmConverter.Convert(reader.ReadByte());
                    // An unknown code stops reading with false, leaving the fields read so far in
                    // place and the reader past that byte.
                    if (key == (VoiceEncodingAlgorithm)(-1))
                    {
                        return false;
                    }
                    if (this.TimbreAlgorithm == null)
                    {
                        this.TimbreAlgorithm = new System.Collections.Generic.Dictionary<VoiceEncodingAlgorithm, bool>();
                    }
                    // A repeated algorithm code makes Dictionary.Add throw.
                    this.TimbreAlgorithm.Add(key, reader.ReadByte() != 0);
                }
                this.ChannelCount = reader.ReadByte();
                this.OutputSampleRate = reader.ReadInt32();
                // An unknown clock code decodes as High12MHz, so this field never fails the read.
                this.SystemClock = OscillatorClockTypeConverter.Convert(reader.ReadByte());
                this.PitchShiftRange = reader.ReadByte();
                // An int32 byte length followed by that many UTF-8 bytes; ReadBytes returns fewer
                // bytes if the stream ends early.
                this.MidiProgramDecodeDefine = System.Text.Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                this.IsEmbeddedFlash = reader.ReadByte() != 0;
                // The warnings follow as an int32 count, then an int32 length and UTF-8 bytes for
                // each one.
                count = reader.ReadInt32();
                for (var iterator = 0; iterator < count; iterator++)
                {
                    var length = reader.ReadInt32();
                    this.WarningMessage.Add(System.Text.Encoding.UTF8.GetString(reader.ReadBytes(length)));
                }
                return true;
            }
        }

        public override long Serialize(RiffFileWriter writer)
        {
            var size = base.Serialize(writer);
            // A null dictionary is written as count 0, and the loop below is skipped.
            size += writer.WriteValue32(this.TimbreAlgorithm?.Count ?? 0);
            if ((this.TimbreAlgorithm?.Count ?? 0) != 0)
            {
                foreach (var item in this.TimbreAlgorithm)
                {
                    size += writer.WriteValue8(VoiceEncodingAlgorithmConverter.Convert(item.Key));
                    size += writer.WriteValue8(item.Value);
                }
            }
            size += writer.WriteValue8(this.ChannelCount);
            size += writer.WriteValue32(this.OutputSampleRate);
            size += writer.WriteValue8(OscillatorClockTypeConverter.Convert(this.SystemClock));
            size += writer.WriteValue8(this.PitchShiftRange);
            size += writer.WriteString(this.MidiProgramDecodeDefine);
            size += writer.WriteValue8(this.IsEmbeddedFlash);
            size += writer.WriteValue32(this.WarningMessage.Count);
            foreach (var item in this.WarningMessage)
            {
                size += writer.WriteString(item);
            }
            // The total is the base size plus the bytes returned by each write.
            return size;
        }

        #endregion

        #region Method

        /// <summary>
        /// TimbreAlgorithm and WarningMessage are assigned by reference, so both records then share
        /// the same dictionary and list.
        /// </summary>
        internal void LoadRecord(ToneFileEncodeRecord record)
        {
            base.LoadRecord(record);
            this.MidiProgramDecodeDefine = record.MidiProgramDecodeDefine;
            this.ChannelCount = record.ChannelCount;
            this.OutputSampleRate = record.OutputSampleRate;
            this.SystemClock = record.SystemClock;
            this.PitchShiftRange = record.PitchShiftRange;
            this.SPIAccessMode = record.SPIAccessMode;
            this.IsEmbeddedFlash = record.IsEmbeddedFlash;
            this.TimbreAlgorithm = record.TimbreAlgorithm;
            this.WarningMessage = record.WarningMessage;
        }

        #endregion

        /// <summary>
        /// Maps each algorithm to its one-byte code in the stream; Null is 255, and -1 is the value
        /// used when a code matches nothing.
        /// </summary>
        private static class VoiceEncodingAlgorithmConverter
        {
            #region Private modifier

            #region Properties

            private static VoiceEncodingAlgorithm DEFAULT_VALUE => (VoiceEncodingAlgorithm)(-1);

            #endregion

            private static readonly System.Collections.Generic.Dictionary<VoiceEncodingAlgorithm, byte> COLLECTION = new System.Collections.Generic.Dictionary<VoiceEncodingAlgorithm, byte>()
            {
                { VoiceEncodingAlgorithm.ADPCM_2bit, 0},
                { VoiceEncodingAlgorithm.ADPCM_2bit_Sub_6db, 1},
                { VoiceEncodingAlgorithm.ADPCM_3bit, 2},
                { VoiceEncodingAlgorithm.ADPCM_4bit, 3},
                { VoiceEncodingAlgorithm.ADPCM_4bit_2Ch, 4},
                { VoiceEncodingAlgorithm.ADPCM_4bit_Clk_3M, 5},
                { VoiceEncodingAlgorithm.ADPCM_4bit_Clk_3M_2Ch, 6},
                { VoiceEncodingAlgorithm.ADPCM_5bit, 7},
                { VoiceEncodingAlgorithm.ADPCM_6bit, 8},
                { VoiceEncodingAlgorithm.ADPCM_6bit_2Ch, 9},
                { VoiceEncodingAlgorithm.ADPCM_6bit_Clk_3M, 10},
                { VoiceEncodingAlgorithm.Null, 255},
            };

            #endregion
            #region Public modifier

            public static byte Convert(VoiceEncodingAlgorithm value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];

            /// <summary>
            /// Searches the table for the code, so byte 2 gives ADPCM_3bit; an unknown code gives
            /// the -1 value that Deserialize rejects.
            /// </summary>
            public static VoiceEncodingAlgorithm Convert(int value)
            {
                foreach (var item in COLLECTION)
                {
                    if (item.Value == value)
                    {
                        return item.Key;
                    }
                }
                return DEFAULT_VALUE;
            }

            #endregion
        }

        /// <summary>
        /// Maps clock types to their one-byte codes, falling back to High12MHz, which is itself in
        /// the table.
        /// </summary>
        private static class OscillatorClockTypeConverter
        {
            #region Private modifier

            #region Properties

            private static OscillatorClockType DEFAULT_VALUE => OscillatorClockType.High12MHz;

            #endregion

            private static readonly System.Collections.Generic.Dictionary<OscillatorClockType, byte> COLLECTION = new System.Collections.Generic.Dictionary<OscillatorClockType, byte>()
            {
                { OscillatorClockType.High12MHz, 0},
                { OscillatorClockType.High16MHz, 1},
                { OscillatorClockType.High24MHz, 2},
                { OscillatorClockType.High32MHz, 3},
                { OscillatorClockType.High48MHz, 4},
                { (OscillatorClockType)20_000, 5},
                { (OscillatorClockType)40_000, 6},
            };

            #endregion
            #region Internal modifier

            /// <summary>
            /// An unknown clock is written with High12MHz's code 0, since that fallback key exists.
            /// </summary>
            internal static byte Convert(OscillatorClockType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];

            /// <summary>
            /// Checks for the code first, then searches; a missing code gives High12MHz, so
            /// decoding never fails.
            /// </summary>
            internal static OscillatorClockType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var item in COLLECTION)
                    {
                        if (item.Value == value)
                        {
                            return item.Key;
                        }
                    }
                }
                return DEFAULT_VALUE;
            }

            #endregion
        }

        /// <summary>
        /// Maps SPI flash modes to one-byte codes; Disable is 255 and is also the fallback.
        /// </summary>
        private static class SPIFlashModeTypeConverter
        {
            #region Private modifier

            #region Properties

            private static SPIFlashModeType DEFAULT_VALUE => SPIFlashModeType.Disable;

            #endregion

            private static readonly System.Collections.Generic.Dictionary<SPIFlashModeType, byte> COLLECTION = new System.Collections.Generic.Dictionary<SPIFlashModeType, byte>()
            {
                { SPIFlashModeType.Normal, 0},
                { SPIFlashModeType.HighSpeed, 1},
                { SPIFlashModeType.Copy, 2},
                { SPIFlashModeType.Disable, 255 },
            };

            #endregion
            #region Internal modifier

            /// <summary>
            /// An unknown mode is written as Disable's code 255.
            /// </summary>
            internal static byte Convert(SPIFlashModeType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];

            /// <summary>
            /// A code not in the table decodes as Disable.
            /// </summary>
            internal static SPIFlashModeType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var item in COLLECTION)
                    {
                        if (item.Value == value)
                        {
                            return item.Key;
                        }
                    }
                }
                return DEFAULT_VALUE;
            }

            #endregion
        }
    }
}
