/*
 * Holds the two fixed records an NX1 voice encode needs: an encoder parameter block and a header
 * for playback. Each is kept as a private struct that the internal properties read and write in
 * place. Callers set properties, then read GenerateVoiceEncodeConfigData and
 * GenerateVoiceHeaderConfigData, which pass the current struct to Struct.ToByteArray, so the bytes
 * reflect only the setters run before that read. Several properties translate between enums and
 * stored numbers through private converter classes, and setting Function writes to both structs at
 * once. The header's three signature bytes and its size are fixed in the constructor, and FileSize
 * adds that size to whatever is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Quaneno.Audio.Encode.Util;
using Quaneno.Core;

namespace Quaneno.Audio.Encode.NX1
{
    /// <summary>
    /// Wraps two mutable struct fields. Because structs are value types, each setter assigns into
    /// the field itself, so changes persist in this instance and are not shared with any other
    /// instance.
    /// </summary>
    internal class NX1VoiceEncodeConfig
    {
        #region Private Fields

        // Private Structures

        private BaseNX1VoiceEncodeConfig _baseNx1VoiceEncodeConfig;
        /// <summary>
        /// Header sent alongside the encoded data. Its codec byte is written only through the
        /// Function setter and stays 0 until that setter runs.
        /// </summary>
        private BaseVoiceHeaderConfig _baseVoiceHeaderConfig;

        #endregion

        #region Internal Properties

        /// <summary>
        /// Stored for callers; nothing in this class reads it.
        /// </summary>
        internal CancellationToken CancellationToken { get; }

        /// <summary>
        /// Fixed at 32 rather than derived from the header struct, whose fields add up to 29 bytes
        /// of data. It is written into header_size and added by the FileSize setter.
        /// </summary>
        internal byte HeaderSize => 32;

        #endregion

        #region Private Fields

        // Values

        private readonly byte[] _voiceHeaderConfigId = Encoding.ASCII.GetBytes("NXP");
        #endregion
        #region Constructor

        /// <summary>
        /// Field initializers run before this body, so _voiceHeaderConfigId already holds its three
        /// ASCII bytes when it is indexed below.
        /// </summary>
        internal NX1VoiceEncodeConfig(CancellationToken cancellationToken)
        {
            CancellationToken = cancellationToken;
            // Only Version gets a non-default value. The three Midi fields are zero, as any unset
            // struct field would be, and have no property, so this is the only place they are
            // written. Every other field starts at 0, which the converters read back as Bit4 and
            // as Midi_Decode.
            _baseNx1VoiceEncodeConfig = new BaseNX1VoiceEncodeConfig()
            {
                Version = 1,
                Midi_SampleRate = 0,
                Midi_Ch = 0,
                Midi_Volume = 0
            };
            // The signature bytes and header_size are set only here; type, codec, flag and all
            // size fields stay 0 until their properties are set. Indexing 0 to 2 needs the id
            // array to hold at least three bytes, which ASCII encoding of a three-character string
            // gives.
            _baseVoiceHeaderConfig = new BaseVoiceHeaderConfig()
            {
                s0 = _voiceHeaderConfigId[0],
                s1 = _voiceHeaderConfigId[1],
                s2 = _voiceHeaderConfigId[2],
                header_size = HeaderSize
            };
        }

        #endregion

        /// <summary>
        /// Initialized to 1 by the constructor; any int is accepted and stored unchanged.
        /// </summary>
        internal int Version
        {
            get { return _baseNx1VoiceEncodeConfig.Version; }
            set => _baseNx1VoiceEncodeConfig.Version = value;
        }

        /// <summary>
        /// The getter reads back only the encode config's function number, never the header codec.
        /// Within this class the function number and codec are written only together, by the setter
        /// below.
        /// </summary>
        internal EncodeFunctionType Function
        {
            // Reverse lookup by value: a stored 3 reads back as Subband_Encode_Loop. A type absent
            // from FunctionConvert, such as PCM_Encode, was stored as 0 and so reads back as
            // Midi_Decode.
            get => FunctionConvert.Convert(_baseNx1VoiceEncodeConfig.Function);
            set
            {
                // Both tables are keyed by the same enum but number it differently.
                // Subband_Encode_Loop stores function 0x03 here and codec 0x07 in the header,
                // while Crossfader, absent from the firmware table, gives codec 0.
                _baseNx1VoiceEncodeConfig.Function = FunctionConvert.Convert(value);
                _baseVoiceHeaderConfig.codec = FunctionFirmwareConvert.Convert(value);
            }
        }

        internal int AdpcmSampleCount
        {
            get => _baseNx1VoiceEncodeConfig.Adpcm_Samples;
            set => _baseNx1VoiceEncodeConfig.Adpcm_Samples = value;
        }

        internal SampleBitType ADPCMBitMode
        {
            // Only 4 and 5 are recognized; any other stored integer, including the initial 0,
            // reads as Bit4.
            get => SmapleBitTypeConvert.Convert(_baseNx1VoiceEncodeConfig.Adpcm_Bitmode);
            // Any enum value other than Bit4 or Bit5 is stored as 4.
            set => _baseNx1VoiceEncodeConfig.Adpcm_Bitmode = SmapleBitTypeConvert.Convert(value);
        }

        internal int ADPCMFrameSize
        {
            get => _baseNx1VoiceEncodeConfig.Adpcm_FrameSize;
            set => _baseNx1VoiceEncodeConfig.Adpcm_FrameSize = value;
        }

        /// <summary>
        /// Crossfader sample count and loop start are kept as plain ints with no range check
        /// against each other.
        /// </summary>
        internal int Fader_Samples
        {
            get => _baseNx1VoiceEncodeConfig.Fader_Samples;
            set => _baseNx1VoiceEncodeConfig.Fader_Samples = value;
        }

        internal int Fader_LoopStart
        {
            get => _baseNx1VoiceEncodeConfig.Fader_LoopStart;
            set => _baseNx1VoiceEncodeConfig.Fader_LoopStart = value;
        }

        /// <summary>
        /// The MIDI table properties from here to Midi_Decode_BufSize each forward one int
        /// unchanged. No validation or cross-check between counts and tables happens in this class.
        /// </summary>
        internal int Midi_EventTab_DataTab
        {
            get => _baseNx1VoiceEncodeConfig.Midi_EventTab_DataTab;
            set => _baseNx1VoiceEncodeConfig.Midi_EventTab_DataTab = value;
        }

        internal int Midi_Config_DataTab
        {
            get => _baseNx1VoiceEncodeConfig.Midi_Config_DataTab;
            set => _baseNx1VoiceEncodeConfig.Midi_Config_DataTab = value;
        }

        internal int Midi_TimbreTab_DataTab
        {
            get => _baseNx1VoiceEncodeConfig.Midi_TimbreTab_DataTab;
            set => _baseNx1VoiceEncodeConfig.Midi_TimbreTab_DataTab = value;
        }

        internal int Midi_TimbreTab_OffsetTab
        {
            get => _baseNx1VoiceEncodeConfig.Midi_TimbreTab_OffsetTab;
            set => _baseNx1VoiceEncodeConfig.Midi_TimbreTab_OffsetTab = value;
        }

        internal int Midi_TimbreTab_SizeTab
        {
            get => _baseNx1VoiceEncodeConfig.Midi_TimbreTab_SizeTab;
            set => _baseNx1VoiceEncodeConfig.Midi_TimbreTab_SizeTab = value;
        }

        internal int Midi_TimbreTab_Count
        {
            get => _baseNx1VoiceEncodeConfig.Midi_TimbreTab_Count;
            set => _baseNx1VoiceEncodeConfig.Midi_TimbreTab_Count = value;
        }

        internal int Midi_TimbreIdxTab_DataTab
        {
            get => _baseNx1VoiceEncodeConfig.Midi_TimbreIdxTab_DataTab;
            set => _baseNx1VoiceEncodeConfig.Midi_TimbreIdxTab_DataTab = value;
        }

        internal int Midi_TimbreIdxTab_OffsetTab
        {
            get => _baseNx1VoiceEncodeConfig.Midi_TimbreIdxTab_OffsetTab;
            set => _baseNx1VoiceEncodeConfig.Midi_TimbreIdxTab_OffsetTab = value;
        }

        internal int Midi_TimbreIdxTab_Count
        {
            get => _baseNx1VoiceEncodeConfig.Midi_TimbreIdxTab_Count;
            set => _baseNx1VoiceEncodeConfig.Midi_TimbreIdxTab_Count = value;
        }

        /// <summary>
        /// Wave table entries are pass-throughs; Midi_WaveTab_Count is not compared with the offset
        /// or index values.
        /// </summary>
        internal int Midi_WaveTab_PcmDataTab
        {
            get => _baseNx1VoiceEncodeConfig.Midi_WaveTab_PcmDataTab;
            set => _baseNx1VoiceEncodeConfig.Midi_WaveTab_PcmDataTab = value;
        }

        internal int Midi_WaveTab_PcmOffsetTab
        {
            get => _baseNx1VoiceEncodeConfig.Midi_WaveTab_PcmOffsetTab;
            set => _baseNx1VoiceEncodeConfig.Midi_WaveTab_PcmOffsetTab = value;
        }

        internal int Midi_WaveTab_AdpcmDataTab
        {
            get => _baseNx1VoiceEncodeConfig.Midi_WaveTab_AdpcmDataTab;
            set => _baseNx1VoiceEncodeConfig.Midi_WaveTab_AdpcmDataTab = value;
        }

        internal int Midi_WaveTab_AdpcmOffsetTab
        {
            get => _baseNx1VoiceEncodeConfig.Midi_WaveTab_AdpcmOffsetTab;
            set => _baseNx1VoiceEncodeConfig.Midi_WaveTab_AdpcmOffsetTab = value;
        }

        internal int Midi_WaveTab_IdxTab
        {
            get => _baseNx1VoiceEncodeConfig.Midi_WaveTab_IdxTab;
            set => _baseNx1VoiceEncodeConfig.Midi_WaveTab_IdxTab = value;
        }

        internal int Midi_WaveTab_Count
        {
            get => _baseNx1VoiceEncodeConfig.Midi_WaveTab_Count;
            set => _baseNx1VoiceEncodeConfig.Midi_WaveTab_Count = value;
        }

        internal int Midi_EnvTab_DataTab
        {
            get => _baseNx1VoiceEncodeConfig.Midi_EnvTab_DataTab;
            set => _baseNx1VoiceEncodeConfig.Midi_EnvTab_DataTab = value;
        }

        internal int Midi_EnvTab_OffsetTab
        {
            get => _baseNx1VoiceEncodeConfig.Midi_EnvTab_OffsetTab;
            set => _baseNx1VoiceEncodeConfig.Midi_EnvTab_OffsetTab = value;
        }

        internal int Midi_EnvTab_Count
        {
            get => _baseNx1VoiceEncodeConfig.Midi_EnvTab_Count;
            set => _baseNx1VoiceEncodeConfig.Midi_EnvTab_Count = value;
        }

        /// <summary>
        /// Stored as an int without clamping, so values other than 0 or 1 pass through as given.
        /// </summary>
        internal int Midi_Decode_WriteFile
        {
            get => _baseNx1VoiceEncodeConfig.Midi_Decode_WriteFile;
            set => _baseNx1VoiceEncodeConfig.Midi_Decode_WriteFile = value;
        }

        internal int Midi_Decode_BufSize
        {
            get => _baseNx1VoiceEncodeConfig.Midi_Decode_BufSize;
            set => _baseNx1VoiceEncodeConfig.Midi_Decode_BufSize = value;
        }

        /// <summary>
        /// Only samples and bit rate of the G7721 fields use matching names. Bandwidth is reached
        /// via EncodeBandWidth and sampling rate via SampleRate.
        /// </summary>
        internal int G7721_Samples
        {
            get => _baseNx1VoiceEncodeConfig.G7721_Samples;
            set => _baseNx1VoiceEncodeConfig.G7721_Samples = value;
        }

        internal int G7721_BitRate
        {
            get => _baseNx1VoiceEncodeConfig.G7721_BitRate;
            set => _baseNx1VoiceEncodeConfig.G7721_BitRate = value;
        }

        internal int EncodeBandWidth
        {
            get => _baseNx1VoiceEncodeConfig.G7721_BandWidth;
            set => _baseNx1VoiceEncodeConfig.G7721_BandWidth = value;
        }

        /// <summary>
        /// Header bandwidth is a ushort separate from EncodeBandWidth. Setting one does not change
        /// the other, so both must be set if they should match.
        /// </summary>
        internal ushort PlayBandWidth
        {
            get => _baseVoiceHeaderConfig.bandwidth;
            set => _baseVoiceHeaderConfig.bandwidth = value;
        }

        internal int Celp_Samples
        {
            get => _baseNx1VoiceEncodeConfig.Celp_Samples;
            set => _baseNx1VoiceEncodeConfig.Celp_Samples = value;
        }

        internal int Ulaw_Samples
        {
            get => _baseNx1VoiceEncodeConfig.Ulaw_Samples;
            set => _baseNx1VoiceEncodeConfig.Ulaw_Samples = value;
        }

        /// <summary>
        /// Per-frame decode input size in the header, limited to the short range by its type.
        /// </summary>
        internal short Decode_Input_Size
        {
            get => _baseVoiceHeaderConfig.decode_in_size;
            set => _baseVoiceHeaderConfig.decode_in_size = value;
        }

        internal short BitPerFrame
        {
            get => _baseVoiceHeaderConfig.bit_per_frame;
            set => _baseVoiceHeaderConfig.bit_per_frame = value;
        }

        /// <summary>
        /// Goes through FileTypeConvert, which writes 0 for every FileType and returns
        /// FileType.Voice for any stored byte. The header type byte therefore stays 0 and the
        /// getter yields Voice.
        /// </summary>
        internal FileType FileType
        {
            get => FileTypeConvert.Convert(_baseVoiceHeaderConfig.type);
            set => _baseVoiceHeaderConfig.type = FileTypeConvert.Convert(value);
        }

        /// <summary>
        /// Encode-side G7721 sampling rate. The header rate used for playback is PlaySpeed, a
        /// separate ushort.
        /// </summary>
        internal int SampleRate
        {
            get => _baseNx1VoiceEncodeConfig.G7721_SampleRate;
            set => _baseNx1VoiceEncodeConfig.G7721_SampleRate = value;
        }

        internal ushort PlaySpeed
        {
            get => _baseVoiceHeaderConfig.sample_rate;
            set => _baseVoiceHeaderConfig.sample_rate = value;
        }

        /// <summary>
        /// Header total sample count, independent of the per-codec sample fields in the encode
        /// config.
        /// </summary>
        internal int SampleCount
        {
            get => _baseVoiceHeaderConfig.samples;
            set => _baseVoiceHeaderConfig.samples = value;
        }

        internal int FileSize
        {
            get => _baseVoiceHeaderConfig.file_size;
            // The setter expects the length without the header and stores it plus HeaderSize,
            // while the getter returns the stored total: assigning 1000 stores 1032 and reading
            // gives 1032. Assigning the getter's result back would add 32 again.
            set => _baseVoiceHeaderConfig.file_size = value + this.HeaderSize;
        }

        internal bool NoiseFilter
        {
            // Any nonzero flag byte reads as true.
            get => _baseVoiceHeaderConfig.flag != 0;
            // Writing stores exactly 1 or 0 in the header flag byte.
            set => _baseVoiceHeaderConfig.flag = (byte) (value ? 1 : 0);
        }

        /// <summary>
        /// Serialized on every read from the current struct value, so read it after all setters.
        /// The struct's field set and order are what Struct.ToByteArray receives, and changing them
        /// changes that input.
        /// </summary>
        internal byte[] GenerateVoiceEncodeConfigData => Struct.ToByteArray(_baseNx1VoiceEncodeConfig);

        /// <summary>
        /// Header bytes are likewise built on each read. FileSize, Function and the other header
        /// setters must run before this for their values to appear.
        /// </summary>
        internal byte[] GenerateVoiceHeaderConfigData => Struct.ToByteArray(_baseVoiceHeaderConfig);

        internal short Decode_Output_Size
        {
            get => _baseVoiceHeaderConfig.decode_out_size;
            set => _baseVoiceHeaderConfig.decode_out_size = value;
        }

        internal bool HasSilence
        {
            // Silence_Mode is an int; any nonzero value reads as true, and the setter writes 1 or
            // 0.
            get => _baseNx1VoiceEncodeConfig.Silence_Mode != 0;
            set => _baseNx1VoiceEncodeConfig.Silence_Mode = value ? 1 : 0;
        }

        /// <summary>
        /// TELREVAN offset in the header, stored as given with no check against FileSize.
        /// </summary>
        internal int TELREVANOffset
        {
            get => _baseVoiceHeaderConfig.telrevan_offset;
            set => _baseVoiceHeaderConfig.telrevan_offset = value;
        }

        #region Private Structures

        /// <summary>
        /// <para>음원 인코딩 정보 구조체</para>
        /// <para>MIDI를 다루려면 MIDI 관련된 파일을 모두 읽어들여야 함</para>
        /// </summary>
        private struct BaseNX1VoiceEncodeConfig
        {
            /// <summary>
            /// 버전 정보
            /// </summary>
            internal int Version;

            /// <summary>
            /// 함수 번호
            /// </summary>
            internal int Function;

            // Adpcm Range
            /// <summary>
            /// ADPCM Sample 개수
            /// </summary>
            internal int Adpcm_Samples;

            /// <summary>
            /// ADPCM Bit 모드
            /// </summary>
            internal int Adpcm_Bitmode;

            /// <summary>
            /// ADPCM Frame SIze
            /// </summary>
            internal int Adpcm_FrameSize;

            // Crossfader Range
            /// <summary>
            /// Crossfader Sample 개수
            /// </summary>
            internal int Fader_Samples;

            /// <summary>
            /// Crossfader Loop 시작위치
            /// </summary>
            internal int Fader_LoopStart;

            // Base Midi File Range
            /// <summary>
            /// MIDI Event Table Data를 저장할 파일
            /// </summary>
            internal int Midi_EventTab_DataTab;

            /// <summary>
            /// MIDI Config Table Data를 저장할 파일
            /// </summary>
            internal int Midi_Config_DataTab;

            /// <summary>
            /// MIDI Timbre(음색) Data Table을 저장할 파일
            /// </summary>
            internal int Midi_TimbreTab_DataTab;

            /// <summary>
            /// MIDI Timbre(음색) Offset Table을 저장할 파일
            /// </summary>
            internal int Midi_TimbreTab_OffsetTab;

            /// <summary>
            /// MIDI Timbre(음색) Size Table을 저장할 파일
            /// </summary>
            internal int Midi_TimbreTab_SizeTab;

            /// <summary>
            /// MIDI에 저장된 Timbre(음색)가 몇개인지
            /// </summary>
            internal int Midi_TimbreTab_Count;

            /// <summary>
            /// MIDI에서 참조할 Timbre Index를 저장할 파일
            /// </summary>
            internal int Midi_TimbreIdxTab_DataTab;

            /// <summary>
            /// MIDI에서 참조할 Timbre Index Offset을 저장할 파
            /// </summary>
            internal int Midi_TimbreIdxTab_OffsetTab;

            /// <summary>
            /// MIDI에서 참조하고 있는 Timbre Index 개수
            /// </summary>
            internal int Midi_TimbreIdxTab_Count;

            // Wave File Range
            /// <summary>
            /// PCM Wave Data를 저장할 파일
            /// </summary>
            internal int Midi_WaveTab_PcmDataTab;

            /// <summary>
            /// PCM Wave Data의 Offset을 저장할 데이터
            /// </summary>
            internal int Midi_WaveTab_PcmOffsetTab;

            /// <summary>
            /// ADPCM Wave Data를 저장할 파일
            /// </summary>
            internal int Midi_WaveTab_AdpcmDataTab;

            /// <summary>
            /// ADPCM Wave Data의 Offset을 저장할 데이터
            /// </summary>
            internal int Midi_WaveTab_AdpcmOffsetTab;

            /// <summary>
            /// 매핑되는 Wave의 정보를 저장한 Index
            /// </summary>
            internal int Midi_WaveTab_IdxTab;

            /// <summary>
            /// 몇개의 Wave가 있는지
            /// </summary>
            internal int Midi_WaveTab_Count;

            // ENv File Range
            /// <summary>
            /// 배경음악 Envelop Data를 저장할 파일
            /// </summary>
            internal int Midi_EnvTab_DataTab;

            /// <summary>
            /// 배경음악 Envelope Data의 Offset을 저장할 파일
            /// </summary>
            internal int Midi_EnvTab_OffsetTab;

            /// <summary>
            /// 배경음악 Envelope Data의 Count
            /// </summary>
            internal int Midi_EnvTab_Count;

            // Midi Decode Options
            /// <summary>
            /// Midi Decode 플래그 여부 (0 또는 1)
            /// </summary>
            internal int Midi_Decode_WriteFile;

            /// <summary>
            /// Midi Decode 버퍼 크기
            /// </summary>
            internal int Midi_Decode_BufSize;

            // G7221C option
            /// <summary>
            /// G7221C Encode Sample 수
            /// </summary>
            internal int G7721_Samples;

            /// <summary>
            /// G7221C BitRate
            /// </summary>
            internal int G7721_BitRate;

            /// <summary>
            /// G7221C BandWidth
            /// </summary>
            internal int G7721_BandWidth;

            /// <summary>
            /// G7221C Sampling Rate
            /// </summary>
            internal int G7721_SampleRate;

            /// <summary>
            /// Celp Encode Sample 수
            /// </summary>
            internal int Celp_Samples;

            /// <summary>
            /// Ulaw Encode Sample 수
            /// </summary>
            internal int Ulaw_Samples;

            // Midi extra
            /// <summary>
            /// (원본) MIDI Sampling Rate 저장
            /// </summary>
            internal int Midi_SampleRate;

            /// <summary>
            /// (원본) MIDI Ch 저장
            /// </summary>
            internal int Midi_Ch;

            /// <summary>
            /// (원본) Volume 정보 저장
            /// </summary>
            internal int Midi_Volume;

            // Silence
            /// <summary>
            /// Silence Mode Check
            /// </summary>
            internal int Silence_Mode;
        }

        /// <summary>
        /// <para>음원 재생에 사용할 기본 기본공통 헤더 (F/W에 전송)</para>
        /// </summary>
        private struct BaseVoiceHeaderConfig
        {
            // Voice 파일 기본

            // QTM
            /// <summary>
            /// [Default] N
            /// </summary>
            internal byte s0;

            /// <summary>
            /// [Default] X
            /// </summary>
            internal byte s1;

            /// <summary>
            /// [Default] P
            /// </summary>
            internal byte s2;

            /// <summary>
            /// Header 전체의 Size
            /// </summary>
            internal byte header_size;

            /// <summary>
            /// 음원 파일 전체의 File Size
            /// </summary>
            internal int file_size;

            /// <summary>
            /// Sample 전체 개수
            /// </summary>
            internal int samples;

            /// <summary>
            /// TELREVAN 표시
            /// </summary>
            internal int telrevan_offset;

            /// <summary>
            /// Decode Input 파일 Size 1프레임
            /// </summary>
            internal short decode_in_size;

            /// <summary>
            /// Decode Output 파일 Size 1프레임
            /// </summary>
            internal short decode_out_size;

            /// <summary>
            /// 몇 Bit Per Frame 기준인지
            /// </summary>
            internal short bit_per_frame;

            /// <summary>
            /// 음원의 Sampling 재생 속도
            /// </summary>
            internal ushort sample_rate;

            /// <summary>
            /// 음원의 대역폭
            /// </summary>
            internal ushort bandwidth;

            /// <summary>
            /// 음원 파일의 데이터 타입 (Voc S, WChg P, AChg V, Sms Q)
            /// </summary>
            internal byte type;

            /// <summary>
            /// Decode 방식 ( Midi(M), sub(S), adpcm(A), celp(C), pcm(P), ulaw(U) )
            /// </summary>
            internal byte codec;

            /// <summary>
            /// 파일 전처리 기능 추가 여부 (NoiseFilter)
            /// </summary>
            internal byte flag;
        }

        #endregion

        #region Support Classes

        /// <summary>
        /// Bit Type 변환
        /// </summary>
        private static class SmapleBitTypeConvert
        {
            /// <summary>
            /// Enum to bit count: Bit4 gives 4, Bit5 gives 5, and any other value falls back to 4.
            /// </summary>
            internal static int Convert(SampleBitType type)
            {
                switch (type)
                {
                    case SampleBitType.Bit4:
                        return 4;
                    case SampleBitType.Bit5:
                        return 5;
                    default:
                        return 4;
                }
            }

            /// <summary>
            /// Inverse of the overload above. Only 4 and 5 map back exactly; everything else,
            /// including 0, becomes Bit4, so the pair round-trips only for those two counts.
            /// </summary>
            internal static SampleBitType Convert(int data)
            {
                switch (data)
                {
                    case 4:
                        return SampleBitType.Bit4;
                    case 5:
                        return SampleBitType.Bit5;
                    default:
                        return SampleBitType.Bit4;
                }
            }
        }

        /// <summary>
        /// 함수 번호 변환
        /// </summary>
        private static class FunctionConvert
        {
            /// <summary>
            /// Function numbers run from 0x00 to 0x0B with each used once, so the reverse lookup
            /// finds at most one key. PCM_Encode has no entry.
            /// </summary>
            private static readonly Dictionary<EncodeFunctionType, int> COLLECTION = new Dictionary<EncodeFunctionType, int>()
            {
                { EncodeFunctionType.Midi_Decode, 0x00 },
                { EncodeFunctionType.ADPCM_Encode, 0x01 },
                { EncodeFunctionType.Crossfader, 0x02 },
                { EncodeFunctionType.Subband_Encode_Loop, 0x03 },
                { EncodeFunctionType.Celp_Encode, 0x04 },
                { EncodeFunctionType.ULaw_Encode, 0x05 },

                { EncodeFunctionType.Subband_Encode_Short, 0x06 },
                { EncodeFunctionType.Subband2_Encode_Loop, 0x07 },
                { EncodeFunctionType.Subband2_Encode_Short, 0x08 },
                { EncodeFunctionType.Subband_Encode, 0x09 },
                { EncodeFunctionType.Subband2_Encode, 0x0A },
                { EncodeFunctionType.ADM_Encode, 0x0B }
            };

            /// <summary>
            /// Unknown types return 0, the same number as Midi_Decode, so the two cannot be told
            /// apart after storing.
            /// </summary>
            internal static int Convert(EncodeFunctionType type)
            {
                if (!COLLECTION.ContainsKey(type))
                {
                    return 0;
                }

                return COLLECTION[type];
            }

            /// <summary>
            /// Linear scan over the table; with no match, FirstOrDefault returns
            /// default(EncodeFunctionType), the enum's zero value.
            /// </summary>
            internal static EncodeFunctionType Convert(int data)
            {
                return COLLECTION
                    .Where(value => value.Value == data)
                    .Select(value => value.Key)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// 파일 타입 정보 변환
        /// </summary>
        private static class FileTypeConvert
        {
            /// <summary>
            /// Ignores its argument and returns 0.
            /// </summary>
            internal static byte Convert(FileType type)
            {
                return 0;
            }

            /// <summary>
            /// Ignores the stored byte and returns FileType.Voice.
            /// </summary>
            internal static FileType Convert(byte data)
            {
                return FileType.Voice;
            }
        }

        /// <summary>
        /// 함수 번호 변환, F/W 참조
        /// </summary>
        private static class FunctionFirmwareConvert
        {
            /// <summary>
            /// Firmware codec bytes are not unique: Subband_Encode and Subband_Encode_Short both
            /// give 0x01, and Subband2_Encode_Short and Subband2_Encode both give 0x08. Crossfader
            /// has no entry.
            /// </summary>
            private static readonly Dictionary<EncodeFunctionType, byte> COLLECTION = new Dictionary<EncodeFunctionType, byte>()
            {
                { EncodeFunctionType.Midi_Decode, (byte)0x00 },
                { EncodeFunctionType.Subband_Encode, (byte)0x01 },
                { EncodeFunctionType.ADPCM_Encode, (byte)0x02 },
                { EncodeFunctionType.Celp_Encode, (byte)0x03 },
                { EncodeFunctionType.PCM_Encode, (byte)0x04 },
                { EncodeFunctionType.ULaw_Encode, (byte)0x05 },

                { EncodeFunctionType.Subband_Encode_Short, (byte)0x01 },
                { EncodeFunctionType.Subband_Encode_Loop, (byte)0x07 },
                { EncodeFunctionType.Subband2_Encode_Short, (byte)0x08 },
                { EncodeFunctionType.Subband2_Encode_Loop, (byte)0x06 },
                { EncodeFunctionType.Subband2_Encode, (byte)0x08 },
                { EncodeFunctionType.ADM_Encode, 0x09 }
            };

            /// <summary>
            /// Unknown types give codec 0, the same byte as Midi_Decode.
            /// </summary>
            internal static byte Convert(EncodeFunctionType type)
            {
                if (!COLLECTION.ContainsKey(type))
                {
                    return 0;
                }

                return COLLECTION[type];
            }

            /// <summary>
            /// For a shared byte such as 0x01, several keys match, and the one returned is
            /// whichever the Dictionary enumerates first. No call to this overload appears in this
            /// class.
            /// </summary>
            internal static EncodeFunctionType Convert(byte data)
            {
                return COLLECTION
                    .Where(value => value.Value == data)
                    .Select(value => value.Key)
                    .FirstOrDefault();
            }
        }

        #endregion
    }
}
