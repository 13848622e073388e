/*
 * Keeps two fixed-layout structs, a block of Int32 encoder settings and a voice header, and
 * exposes their fields through internal properties that convert between the program's enums and
 * the integer or byte codes stored in the structs. Most properties pass straight through, but some
 * setters write both structs or derive the stored value: Function fills two differently numbered
 * codes, SampleRate fills both sample-rate fields, G7721_BandWidth is copied into the header, and
 * FileSize adds the header length. A caller assigns every needed property first and then reads the
 * two Generate... properties, which turn the current struct contents into bytes. The nested
 * converters never throw; each maps input it does not know to a default code or enum value.
 */
#region

using System;
using System.Runtime.InteropServices;
using System.Text;
using Quaneno.Audio.Encode.Util;
using Quaneno.Core.New;
using FileType = Quaneno.Core.FileType;

#endregion

namespace Quaneno.Audio.Encode.NXP
{
    /// <summary>
    ///   全局变量数据结构
    /// </summary>
    internal class NXPVoiceEncodeConfig
    {
        /// <summary>
        /// Encoder settings block. It is a struct held in a field, so the setters below change it
        /// in place; if it became a property, each `x.Field = value` assignment would fail to
        /// compile because it would target a copy.
        /// </summary>
        private BaseNXPVoiceEncodeConfig _baseNxpVoiceEncodeConfig;

        /// <summary>
        /// Voice header struct. The constructor fills the identifier bytes and header_size, and
        /// every other field starts at 0 until a property sets it. The same in-place rule applies
        /// as for the encoder block.
        /// </summary>
        private BaseVoiceHeaderConfig _baseVoiceHeaderConfig;

        /// <summary>
        /// Fixed at 32, which equals the marshaled size of BaseVoiceHeaderConfig under sequential
        /// layout: 29 bytes of fields padded up to a multiple of 4. The constructor stores it in
        /// header_size, and FileSize adds it to the body length.
        /// </summary>
        internal byte HeaderSize
        {
            get
            {
                return 32;
            }
        }

        /// <summary>
        /// Three ASCII bytes that the constructor copies into s0..s2. Instance field initializers
        /// run before the constructor body, so this array already exists when the constructor reads
        /// it.
        /// </summary>
        private readonly byte[] _voiceHeaderConfigId = Encoding.ASCII.GetBytes("NXP");

        /// <summary>
        /// Function is never set here, so the encoder block's Function code stays 0: the Function
        /// property reads back Midi_Decode, and the header codec stays 0 until the Function setter
        /// runs.
        /// </summary>
        internal NXPVoiceEncodeConfig()
        {
            _baseNxpVoiceEncodeConfig = new BaseNXPVoiceEncodeConfig();
            _baseVoiceHeaderConfig = new BaseVoiceHeaderConfig
                                         {
                                             s0 = _voiceHeaderConfigId[0],
                                             s1 = _voiceHeaderConfigId[1],
                                             s2 = _voiceHeaderConfigId[2],
                                             header_size = HeaderSize
                                         };
        }

        internal int Version
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Version;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Version = value;
            }
        }

        /// <summary>
        /// The getter decodes only the encoder block's code. The header codec byte written by the
        /// setter is never read back through this property.
        /// </summary>
        internal EncodeFunctionType Function
        {
            get
            {
                return FunctionConvert.Convert(_baseNxpVoiceEncodeConfig.Function);
            }
            set
            {
                // The encoder code follows the enum's own order, for example ADPCM_Encode gives 1
                // and G7221_Encode gives 3. PCM_Encode has no case, so it stores 0, and after
                // setting PCM_Encode the getter returns Midi_Decode.
                _baseNxpVoiceEncodeConfig.Function = FunctionConvert.Convert(value);
                // The header codec uses a separate order: ADPCM_Encode gives 2, G7221_Encode gives
                // 1 and PCM_Encode gives 4. Crossfader has no case and gives 0. This setter is the
                // only place in the class that fills codec.
                _baseVoiceHeaderConfig.codec = FunctionFirmwareConvert.Convert(value);
            }
        }

        internal int AdpcmSampleCount
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Adpcm_Samples;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Adpcm_Samples = value;
            }
        }

        internal SmapleBitType ADPCMBitMode
        {
            // The getter returns Bit4 for any stored value other than 5, including the initial 0
            // before anything is assigned.
            get
            {
                return SmapleBitTypeConvert.Convert(_baseNxpVoiceEncodeConfig.Adpcm_Bitmode);
            }
            set
            {
                // Stores the bit count itself, 4 or 5, rather than an index.
                _baseNxpVoiceEncodeConfig.Adpcm_Bitmode = SmapleBitTypeConvert.Convert(value);
            }
        }

        internal int ADPCMFrameSize
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Adpcm_FrameSize;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Adpcm_FrameSize = value;
            }
        }

        /// <summary>
        /// This and the following Midi_* and G7721_* properties copy values to and from the encoder
        /// block unchanged, with no range checks, so negative or zero values are stored as given.
        /// </summary>
        internal int Fader_Samples
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Fader_Samples;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Fader_Samples = value;
            }
        }

        internal int Fader_LoopStart
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Fader_LoopStart;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Fader_LoopStart = value;
            }
        }

        internal int Midi_EventTab_DataTab
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_EventTab_DataTab;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_EventTab_DataTab = value;
            }
        }

        internal int Midi_Config_DataTab
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_Config_DataTab;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_Config_DataTab = value;
            }
        }

        internal int Midi_TimbreTab_DataTab
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_TimbreTab_DataTab;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_TimbreTab_DataTab = value;
            }
        }

        internal int Midi_TimbreTab_OffsetTab
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_TimbreTab_OffsetTab;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_TimbreTab_OffsetTab = value;
            }
        }

        internal int Midi_TimbreTab_SizeTab
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_TimbreTab_SizeTab;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_TimbreTab_SizeTab = value;
            }
        }

        internal int Midi_TimbreTab_Count
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_TimbreTab_Count;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_TimbreTab_Count = value;
            }
        }

        internal int Midi_TimbreIdxTab_DataTab
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_TimbreIdxTab_DataTab;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_TimbreIdxTab_DataTab = value;
            }
        }

        internal int Midi_TimbreIdxTab_OffsetTab
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_TimbreIdxTab_OffsetTab;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_TimbreIdxTab_OffsetTab = value;
            }
        }

        internal int Midi_TimbreIdxTab_Count
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_TimbreIdxTab_Count;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_TimbreIdxTab_Count = value;
            }
        }

        internal int Midi_WaveTab_PcmDataTab
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_WaveTab_PcmDataTab;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_WaveTab_PcmDataTab = value;
            }
        }

        internal int Midi_WaveTab_PcmOffsetTab
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_WaveTab_PcmOffsetTab;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_WaveTab_PcmOffsetTab = value;
            }
        }

        internal int Midi_WaveTab_AdpcmDataTab
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_WaveTab_AdpcmDataTab;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_WaveTab_AdpcmDataTab = value;
            }
        }

        internal int Midi_WaveTab_AdpcmOffsetTab
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_WaveTab_AdpcmOffsetTab;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_WaveTab_AdpcmOffsetTab = value;
            }
        }

        internal int Midi_WaveTab_IdxTab
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_WaveTab_IdxTab;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_WaveTab_IdxTab = value;
            }
        }

        internal int Midi_WaveTab_Count
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_WaveTab_Count;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_WaveTab_Count = value;
            }
        }

        internal int Midi_EnvTab_DataTab
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_EnvTab_DataTab;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_EnvTab_DataTab = value;
            }
        }

        internal int Midi_EnvTab_OffsetTab
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_EnvTab_OffsetTab;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_EnvTab_OffsetTab = value;
            }
        }

        internal int Midi_EnvTab_Count
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_EnvTab_Count;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_EnvTab_Count = value;
            }
        }

        internal int Midi_Decode_WriteFile
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_Decode_WriteFile;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_Decode_WriteFile = value;
            }
        }

        internal int Midi_Decode_BufSize
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Midi_Decode_BufSize;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Midi_Decode_BufSize = value;
            }
        }

        internal int G7721_Samples
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.G7721_Samples;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.G7721_Samples = value;
            }
        }

        internal int G7721_BitRate
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.G7721_BitRate;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.G7721_BitRate = value;
            }
        }

        internal int G7721_BandWidth
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.G7721_BandWidth;
            }
            set
            {
                // The encoder block keeps the full Int32 value.
                _baseNxpVoiceEncodeConfig.G7721_BandWidth = value;
                // The header gets a UInt16 copy. In an unchecked context, values above 65535 keep
                // only their low 16 bits (70000 becomes 4464), and -1 becomes 65535.
                _baseVoiceHeaderConfig.bandwidth = (ushort)value;
            }
        }

        internal int Celp_Samples
        {
            get
            {
                return _baseNxpVoiceEncodeConfig.Celp_Samples;
            }
            set
            {
                _baseNxpVoiceEncodeConfig.Celp_Samples = value;
            }
        }

        /// <summary>
        /// The properties below that are backed only by the header have no matching field in the
        /// encoder block, except SampleRate, which writes both.
        /// </summary>
        internal short DecodeInSize
        {
            get
            {
                return _baseVoiceHeaderConfig.decode_in_size;
            }
            set
            {
                _baseVoiceHeaderConfig.decode_in_size = value;
            }
        }

        internal short BitPeFrame
        {
            get
            {
                return _baseVoiceHeaderConfig.bit_per_frame;
            }
            set
            {
                _baseVoiceHeaderConfig.bit_per_frame = value;
            }
        }

        internal FileType FileType
        {
            get
            {
                // A stored byte other than 1 or 2 reads back as Midi.
                return FileTypeConvert.Convert(_baseVoiceHeaderConfig.type);
            }
            set
            {
                // Stored as one byte: Midi is 0, ChunkMidi is 1 and ADPCM is 2. Any other FileType
                // is stored as 0, so it reads back as Midi.
                _baseVoiceHeaderConfig.type = FileTypeConvert.Convert(value);
            }
        }

        internal UInt16 SampleRate
        {
            get
            {
                return _baseVoiceHeaderConfig.sample_rate;
            }
            set
            {
                // The header field is UInt16, so rates above 65535 cannot be expressed through
                // this property.
                _baseVoiceHeaderConfig.sample_rate = value;
                // The encoder block's G7721_SampleRate has no property of its own; in this class
                // only this setter fills it, widened from UInt16 (16000 stays 16000).
                _baseNxpVoiceEncodeConfig.G7721_SampleRate = value;
            }
        }

        internal int SampleCount
        {
            get
            {
                return _baseVoiceHeaderConfig.samples;
            }
            set
            {
                _baseVoiceHeaderConfig.samples = value;
            }
        }

        internal int FileSize
        {
            get
            {
                // Returns the stored total, which already includes the header length.
                return _baseVoiceHeaderConfig.file_size;
            }
            set
            {
                // Adds the 32 header bytes to the given body length. For example, setting 1000
                // reads back as 1032, so writing FileSize back into itself grows it by 32 each
                // time.
                _baseVoiceHeaderConfig.file_size = (value + HeaderSize);
            }
        }

        internal bool NoiseFilter
        {
            get
            {
                // Any non-zero flag byte reads as true, but the setter only ever writes 1 or 0.
                return _baseVoiceHeaderConfig.flag != 0;
            }
            set
            {
                _baseVoiceHeaderConfig.flag = (byte)(value ? 1 : 0);
            }
        }

        internal byte[] GenerateVoiceEncodeConfigData
        {
            get
            {
                // Converts the encoder block's current values through Struct.ToByteArray on every
                // read. All settings must be assigned before reading this, and any later change
                // needs another read.
                return Struct.ToByteArray(_baseNxpVoiceEncodeConfig);
            }
        }

        internal byte[] GenerateVoiceHeaderConfigData
        {
            get
            {
                // Converts the header's current values on every read, so Function, SampleRate,
                // FileSize and the other header properties must be set beforehand.
                return Struct.ToByteArray(_baseVoiceHeaderConfig);
            }
        }

        internal Int16 DecodeOutSize
        {
            get
            {
                return _baseVoiceHeaderConfig.decode_out_size;
            }
            set
            {
                _baseVoiceHeaderConfig.decode_out_size = value;
            }
        }

        /// <summary>
        /// Private with no callers here, so telrevan_offset stays 0 unless something else in this class
        /// sets it.
        /// </summary>
        private Int32 TELREVANOffset
        {
            get
            {
                return _baseVoiceHeaderConfig.telrevan_offset;
            }
            set
            {
                _baseVoiceHeaderConfig.telrevan_offset = value;
            }
        }

        #region Nested type: SmapleBitTypeConvert

        /// <summary>
        /// In both directions, input outside the two known values falls back to 4 or Bit4. For
        /// example, a cast value such as (SmapleBitType)8 is stored as 4.
        /// </summary>
        private static class SmapleBitTypeConvert
        {
            internal static int Convert(SmapleBitType type)
            {
                switch (type)
                {
                    case SmapleBitType.Bit4:
                        return 4;
                    case SmapleBitType.Bit5:
                        return 5;
                    default:
                        return 4;
                }
            }

            internal static SmapleBitType Convert(int data)
            {
                switch (data)
                {
                    case 4:
                        return SmapleBitType.Bit4;

                    case 5:
                        return SmapleBitType.Bit5;

                    default:
                        return SmapleBitType.Bit4;
                }
            }
        }

        #endregion

        #region Nested type: FunctionConvert

        private static class FunctionConvert
        {
            /// <summary>
            /// Codes 0 to 4 equal the numeric values of the five listed enum members. PCM_Encode
            /// (5) and any other value fall to the default, 0.
            /// </summary>
            internal static int Convert(EncodeFunctionType type)
            {
                switch (type)
                {
                    case EncodeFunctionType.Midi_Decode:
                        return 0;

                    case EncodeFunctionType.ADPCM_Encode:
                        return 1;

                    case EncodeFunctionType.Crossfader:
                        return 2;

                    case EncodeFunctionType.G7221_Encode:
                        return 3;

                    case EncodeFunctionType.Celp_Encode:
                        return 4;

                    default:
                        return 0;
                }
            }

            internal static EncodeFunctionType Convert(int data)
            {
                // Round-trips with the method above only for codes 0 to 4. Every other integer
                // becomes Midi_Decode.
                switch (data)
                {
                    case 0:
                        return EncodeFunctionType.Midi_Decode;

                    case 1:
                        return EncodeFunctionType.ADPCM_Encode;

                    case 2:
                        return EncodeFunctionType.Crossfader;

                    case 3:
                        return EncodeFunctionType.G7221_Encode;

                    case 4:
                        return EncodeFunctionType.Celp_Encode;

                    default:
                        return EncodeFunctionType.Midi_Decode;
                }
            }
        }

        #endregion

        #region Nested type: FileTypeConvert

        private static class FileTypeConvert
        {
            /// <summary>
            /// Only three FileType values have codes here. Every other value gives 0, which the
            /// byte direction turns back into Midi.
            /// </summary>
            internal static byte Convert(FileType type)
            {
                if (type == FileType.Midi)
                {
                    return 0;
                }

                if (type == FileType.ChunkMidi)
                {
                    return 1;
                }

                if (type == FileType.ADPCM)
                {
                    return 2;
                }

                return 0;
            }

            internal static FileType Convert(byte data)
            {
                // Bytes other than 1 and 2 map to Midi, so an unknown byte and 0 give the same
                // result.
                switch (data)
                {
                    case 0:
                        return FileType.Midi;

                    case 1:
                        return FileType.ChunkMidi;

                    case 2:
                        return FileType.ADPCM;

                    default:
                        return FileType.Midi;
                }
            }
        }

        #endregion

        #region Nested type: FunctionFirmwareConvert

        /// <summary>
        /// Numbering for the header codec byte, separate from FunctionConvert. Crossfader has no
        /// code here, so it maps to 0, which this class's byte direction turns into Midi_Decode.
        /// </summary>
        private static class FunctionFirmwareConvert
        {
            internal static byte Convert(EncodeFunctionType type)
            {
                switch (type)
                {
                    case EncodeFunctionType.Midi_Decode:
                        return 0;

                    case EncodeFunctionType.G7221_Encode:
                        return 1;

                    case EncodeFunctionType.ADPCM_Encode:
                        return 2;

                    case EncodeFunctionType.Celp_Encode:
                        return 3;

                    case EncodeFunctionType.PCM_Encode:
                        return 4;

                    default:
                        return 0;
                }
            }

            internal static EncodeFunctionType Convert(byte data)
            {
                switch (data)
                {
                    case 0:
                        return EncodeFunctionType.Midi_Decode;

                    case 1:
                        return EncodeFunctionType.G7221_Encode;

                    case 2:
                        return EncodeFunctionType.ADPCM_Encode;

                    case 3:
                        return EncodeFunctionType.Celp_Encode;

                    case 4:
                        return EncodeFunctionType.PCM_Encode;

                    default:
                        return EncodeFunctionType.Midi_Decode;
                }
            }
        }

        #endregion

        #region Nested type: BaseNXPVoiceEncodeConfig

        /// <summary>
        /// Thirty-three Int32 fields laid out in declaration order. Under sequential layout that is
        /// 132 bytes with no padding, and the field order is the order of the generated bytes, so
        /// moving or inserting a field changes every later offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BaseNXPVoiceEncodeConfig
        {
            internal Int32 Version;
            /// <summary>
            /// Holds a FunctionConvert code, not the header codec numbering.
            /// </summary>
            internal Int32 Function;
            internal Int32 Adpcm_Samples;
            /// <summary>
            /// Holds 4 or 5, as written by ADPCMBitMode.
            /// </summary>
            internal Int32 Adpcm_Bitmode;
            internal Int32 Adpcm_FrameSize;
            internal Int32 Fader_Samples;
            internal Int32 Fader_LoopStart;
            internal Int32 Midi_EventTab_DataTab;
            internal Int32 Midi_Config_DataTab;
            internal Int32 Midi_TimbreTab_DataTab;
            internal Int32 Midi_TimbreTab_OffsetTab;
            internal Int32 Midi_TimbreTab_SizeTab;
            internal Int32 Midi_TimbreTab_Count;
            internal Int32 Midi_TimbreIdxTab_DataTab;
            internal Int32 Midi_TimbreIdxTab_OffsetTab;
            internal Int32 Midi_TimbreIdxTab_Count;
            internal Int32 Midi_WaveTab_PcmDataTab;
            internal Int32 Midi_WaveTab_PcmOffsetTab;
            internal Int32 Midi_WaveTab_AdpcmDataTab;
            internal Int32 Midi_WaveTab_AdpcmOffsetTab;
            internal Int32 Midi_WaveTab_IdxTab;
            internal Int32 Midi_WaveTab_Count;
            internal Int32 Midi_EnvTab_DataTab;
            internal Int32 Midi_EnvTab_OffsetTab;
            internal Int32 Midi_EnvTab_Count;
            internal Int32 Midi_Decode_WriteFile;
            internal Int32 Midi_Decode_BufSize;
            internal Int32 G7721_Samples;
            internal Int32 G7721_BitRate;
            internal Int32 G7721_BandWidth;
            /// <summary>
            /// Mirrors the header's sample_rate and is filled only by the SampleRate setter.
            /// </summary>
            internal Int32 G7721_SampleRate;
            internal Int32 Celp_Samples;
            internal Int32 Ulaw_Samples;
        }

        #endregion

        #region Nested type: BaseVoiceHeaderConfig

        /// <summary>
        /// Offsets under sequential layout: s0 to header_size occupy bytes 0 to 3, file_size 4,
        /// samples 8, telrevan_offset 12, decode_in_size 16, decode_out_size 18, bit_per_frame 20,
        /// sample_rate 22, bandwidth 24, type 26, codec 27 and flag 28. Trailing padding brings the
        /// total to 32, the value HeaderSize hard-codes, so adding or resizing a field means
        /// revisiting that constant.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BaseVoiceHeaderConfig
        {
            /// <summary>
            /// Filled from _voiceHeaderConfigId by the constructor.
            /// </summary>
            internal byte s0;
            internal byte s1;
            internal byte s2;
            /// <summary>
            /// Set to HeaderSize (32) by the constructor and not changed anywhere else in this
            /// class.
            /// </summary>
            internal byte header_size;
            /// <summary>
            /// Body length plus 32, as written by FileSize.
            /// </summary>
            internal Int32 file_size;
            internal Int32 samples; //样本数
            internal Int32 telrevan_offset;
            internal Int16 decode_in_size;
            internal Int16 decode_out_size;
            internal Int16 bit_per_frame;
            internal UInt16 sample_rate;
            /// <summary>
            /// The low 16 bits of G7721_BandWidth.
            /// </summary>
            internal UInt16 bandwidth;
            /// <summary>
            /// FileTypeConvert byte code.
            /// </summary>
            internal byte type;
            /// <summary>
            /// FunctionFirmwareConvert code, set only by the Function setter.
            /// </summary>
            internal byte codec;
            /// <summary>
            /// 1 or 0, written by NoiseFilter.
            /// </summary>
            internal byte flag;
        }

        #endregion
    }
}
