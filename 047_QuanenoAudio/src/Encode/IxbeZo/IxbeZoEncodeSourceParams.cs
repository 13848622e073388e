/*
 * Holds the fixed tuning tables and small working types for the encoding code. A static table maps
 * each of thirteen encoding modes to a parameter set: error weight, target ROM size, sample-share
 * percentages, frame size, length limits and forced 4-bit settings. A second table maps the same
 * thirteen modes to a ROM size factor. The parameter set can be cloned so a caller can adjust a
 * copy; FrameData carries one frame's raw and decoded samples with its coding attributes and can
 * be compared, merged and cut or padded to a length. IxbeZoSync pairs a rate with a copy of source
 * bytes and a signal list that starts empty.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Encode.IxbeZo
{
    internal static class Constants
    {
        internal const byte MaxQio = 32;

        //フレームサイズ
        internal const byte FRAME_SIZE_4BIT = 26;
        internal const byte FRAME_SIZE_5BIT = 25;
        internal const byte AD_SURPLUS_SIZE = 20;
        internal const byte SR_SURPLUS_SIZE = 20;
        internal const byte FRAME_SIZE_TAIL = 9;
        internal const UInt16 MAX_TAIL_ROM = 256;  //テールはショートしたサイズで格納

        /// <summary>
        /// Keyed by encoding mode, with thirteen entries whose TargetRomSize rises from 0.400 to
        /// 0.560 and then 1.100 for AUDIO256BIT_MIX. Fields an entry leaves out keep the property
        /// defaults, so AUDIO256BIT_5BIT_LOW ends up with MinLength 26 (FRAME_SIZE_4BIT),
        /// ForceMinLength 0 and Force4Bit false. Only the first five entries set Force4Bit, and in
        /// those MinLength equals MaxLength. The inner TargetSamplesPercent dictionaries are keyed
        /// by AUDIO256BIT_4BIT, AUDIO256BIT_5BIT and AUDIO256BIT_MIX, a different key set from this
        /// outer table. The field is not readonly, so the whole table can be reassigned.
        /// </summary>
        internal static Dictionary<VoiceEncodingFactor, IxbeZoEnocdeConstants> EnocdeConstant = new Dictionary<VoiceEncodingFactor, IxbeZoEnocdeConstants>()
        {
            {
                VoiceEncodingFactor.AUDIO256BIT_PRIORITY_FIRST, new IxbeZoEnocdeConstants()
                {
                    ErrorWeight = 1.00,
                    TargetRomSize = 0.400,

                    TargetSamplesPercent = new Dictionary<VoiceEncodingFactor, byte>() {
                                            {VoiceEncodingFactor.AUDIO256BIT_4BIT,  100},
                                            {VoiceEncodingFactor.AUDIO256BIT_5BIT,  0},
                                            {VoiceEncodingFactor.AUDIO256BIT_MIX,   0}
                    },
                    FrameSize = 1000,
                    MaxLength = 131,
                    MinLength = 131,

                    ForceMinLength = 20,
                    Force4Bit = true,
                }
            },

            {
                VoiceEncodingFactor.AUDIO256BIT_4BIT_LOW, new IxbeZoEnocdeConstants()
                {
                    ErrorWeight = 0.090,
                    TargetRomSize = 0.404,

                    TargetSamplesPercent = new Dictionary<VoiceEncodingFactor, byte>() {
                                            {VoiceEncodingFactor.AUDIO256BIT_4BIT,  100},
                                            {VoiceEncodingFactor.AUDIO256BIT_5BIT,  0},
                                            {VoiceEncodingFactor.AUDIO256BIT_MIX,   0}
                    },
                    FrameSize = 1000,
                    MaxLength = 91,
                    MinLength = 91,

                    ForceMinLength = 14,
                    Force4Bit = true,
                }
            },
            {
                VoiceEncodingFactor.AUDIO256BIT_4BIT_5BIT, new IxbeZoEnocdeConstants()
                {
                    ErrorWeight = 0.080,
                    TargetRomSize = 0.412,

                    TargetSamplesPercent = new Dictionary<VoiceEncodingFactor, byte>() {
                                            {VoiceEncodingFactor.AUDIO256BIT_4BIT,  100},
                                            {VoiceEncodingFactor.AUDIO256BIT_5BIT,  02},
                                            {VoiceEncodingFactor.AUDIO256BIT_MIX,   0}
                    },
                    FrameSize = 800,
                    MaxLength = 61,
                    MinLength = 61,

                    ForceMinLength = 12,
                    Force4Bit = true,
                }
            },
            {
                VoiceEncodingFactor.AUDIO256BIT_4BIT_5BIT_HIGH, new IxbeZoEnocdeConstants()
                {
                    ErrorWeight = 0.070,
                    TargetRomSize = 0.424,

                    TargetSamplesPercent = new Dictionary<VoiceEncodingFactor, byte>() {
                                            {VoiceEncodingFactor.AUDIO256BIT_4BIT,  90},
                                            {VoiceEncodingFactor.AUDIO256BIT_5BIT,  08},
                                            {VoiceEncodingFactor.AUDIO256BIT_MIX,   0}
                    },
                    FrameSize = 800,
                    MaxLength = 46,
                    MinLength = 46,

                    ForceMinLength = 10,
                    Force4Bit = true,
                }
            },
            {
                VoiceEncodingFactor.AUDIO256BIT_4BIT_5BIT_HIGH2, new IxbeZoEnocdeConstants()
                {
                    ErrorWeight = 0.050,
                    TargetRomSize = 0.436,

                    TargetSamplesPercent = new Dictionary<VoiceEncodingFactor, byte>() {
                                            {VoiceEncodingFactor.AUDIO256BIT_4BIT,  83},
                                            {VoiceEncodingFactor.AUDIO256BIT_5BIT,  10},
                                            {VoiceEncodingFactor.AUDIO256BIT_MIX,   0}
                    },
                    FrameSize = 800,
                    MaxLength = 36,
                    MinLength = 36,

                    ForceMinLength = 8,
                    Force4Bit = true,
                }
            },
            {
                VoiceEncodingFactor.AUDIO256BIT_4BIT_5BIT_HIGH3, new IxbeZoEnocdeConstants()
                {
                    ErrorWeight = 0.040,
                    TargetRomSize = 0.452,

                    TargetSamplesPercent = new Dictionary<VoiceEncodingFactor, byte>() {
                                            {VoiceEncodingFactor.AUDIO256BIT_4BIT,  90},
                                            {VoiceEncodingFactor.AUDIO256BIT_5BIT,  10},
                                            {VoiceEncodingFactor.AUDIO256BIT_MIX,   0}
                    },
                    FrameSize = 780,

                    MaxLength = 70,
                    MinLength = 31,
                }
            },
            {
                VoiceEncodingFactor.AUDIO256BIT_5BIT_LOW, new IxbeZoEnocdeConstants()
                {
                    ErrorWeight = 0.0310,
                    TargetRomSize = 0.468,

                    TargetSamplesPercent = new Dictionary<VoiceEncodingFactor, byte>() {
                                            {VoiceEncodingFactor.AUDIO256BIT_4BIT,  55},
                                            {VoiceEncodingFactor.AUDIO256BIT_5BIT,  35},
                                            {VoiceEncodingFactor.AUDIO256BIT_MIX,   0}
                    },
                    FrameSize = 700,

                    MaxLength = 70,
                }
            },
            {
                VoiceEncodingFactor.AUDIO256BIT_4BIT_6BIT, new IxbeZoEnocdeConstants()
                {
                    ErrorWeight = 0.0245,
                    TargetRomSize = 0.484,

                    TargetSamplesPercent = new Dictionary<VoiceEncodingFactor, byte>() {
                                            {VoiceEncodingFactor.AUDIO256BIT_4BIT,  50},
                                            {VoiceEncodingFactor.AUDIO256BIT_5BIT,  50},
                                            {VoiceEncodingFactor.AUDIO256BIT_MIX,   0}
                    },
                    FrameSize = 700,
                    MaxLength = 70,
                }
            },
            {
                VoiceEncodingFactor.AUDIO256BIT_5BIT_6BIT, new IxbeZoEnocdeConstants()
                {
                    ErrorWeight = 0.0200,
                    TargetRomSize = 0.500,

                    TargetSamplesPercent = new Dictionary<VoiceEncodingFactor, byte>() {
                                            {VoiceEncodingFactor.AUDIO256BIT_4BIT,  00},
                                            {VoiceEncodingFactor.AUDIO256BIT_5BIT,  100},
                                            {VoiceEncodingFactor.AUDIO256BIT_MIX,   0}
                    },
                    FrameSize = 120,
                    MaxLength = 70,
                }
            },
            {
                VoiceEncodingFactor.AUDIO256BIT_5BIT_6BIT_HIGH, new IxbeZoEnocdeConstants()
                {
                    ErrorWeight = 0.0165,
                    TargetRomSize = 0.520,

                    TargetSamplesPercent = new Dictionary<VoiceEncodingFactor, byte>() {
                                            {VoiceEncodingFactor.AUDIO256BIT_4BIT,  0},
                                            {VoiceEncodingFactor.AUDIO256BIT_5BIT,  89},
                                            {VoiceEncodingFactor.AUDIO256BIT_MIX,   7}
                    },
                    FrameSize = 130,
                    MaxLength = 70,
                }
            },
            {
                VoiceEncodingFactor.AUDIO256BIT_5BIT_6BIT_HIGH2, new IxbeZoEnocdeConstants()
                {
                    ErrorWeight = 0.0135,
                    TargetRomSize = 0.540,

                    TargetSamplesPercent = new Dictionary<VoiceEncodingFactor, byte>() {
                                            {VoiceEncodingFactor.AUDIO256BIT_4BIT,  0},
                                            {VoiceEncodingFactor.AUDIO256BIT_5BIT,  85},
                                            {VoiceEncodingFactor.AUDIO256BIT_MIX,   15}
                    },
                    FrameSize = 110,
                    MaxLength = 70,
                }
            },
            {
                VoiceEncodingFactor.AUDIO256BIT_5BIT_6BIT_HIGH3, new IxbeZoEnocdeConstants()
                {
                    ErrorWeight = 0.01125,
                    TargetRomSize = 0.560,

                    TargetSamplesPercent = new Dictionary<VoiceEncodingFactor, byte>() {
                                            {VoiceEncodingFactor.AUDIO256BIT_4BIT,  0},
                                            {VoiceEncodingFactor.AUDIO256BIT_5BIT,  70},
                                            {VoiceEncodingFactor.AUDIO256BIT_MIX,   20}
                    },
                    FrameSize = 90,
                    MaxLength = 70,
                }
            },
            {
                VoiceEncodingFactor.AUDIO256BIT_MIX, new IxbeZoEnocdeConstants()
                {
                    ErrorWeight = 0.010,
                    TargetRomSize = 1.100,

                    TargetSamplesPercent = new Dictionary<VoiceEncodingFactor, byte>() {
                                            {VoiceEncodingFactor.AUDIO256BIT_4BIT,  0},
                                            {VoiceEncodingFactor.AUDIO256BIT_5BIT,  0},
                                            {VoiceEncodingFactor.AUDIO256BIT_MIX,   70}
                    },
                    FrameSize = 100,
                    MaxLength = 70,
                }
            },
        };

        /// <summary>
        /// Holds the same thirteen modes as EnocdeConstant, listed in reverse order. The factor
        /// grows from 0.450 for AUDIO256BIT_PRIORITY_FIRST to 0.590 for
        /// AUDIO256BIT_5BIT_6BIT_HIGH3. For every mode but AUDIO256BIT_MIX it is above that mode's
        /// TargetRomSize in EnocdeConstant; for AUDIO256BIT_MIX it is 1.001 against 1.100.
        /// </summary>
        internal static readonly Dictionary<VoiceEncodingFactor, double> TargetRomSizeFactorVector = new Dictionary<VoiceEncodingFactor, double>()
        {
            { VoiceEncodingFactor.AUDIO256BIT_MIX,             1.001},
            { VoiceEncodingFactor.AUDIO256BIT_5BIT_6BIT_HIGH3, 0.590},
            { VoiceEncodingFactor.AUDIO256BIT_5BIT_6BIT_HIGH2, 0.570},
            { VoiceEncodingFactor.AUDIO256BIT_5BIT_6BIT_HIGH,  0.550},
            { VoiceEncodingFactor.AUDIO256BIT_5BIT_6BIT,       0.530},
            { VoiceEncodingFactor.AUDIO256BIT_4BIT_6BIT,       0.510},
            { VoiceEncodingFactor.AUDIO256BIT_5BIT_LOW,        0.503},
            { VoiceEncodingFactor.AUDIO256BIT_4BIT_5BIT_HIGH3, 0.490},
            { VoiceEncodingFactor.AUDIO256BIT_4BIT_5BIT_HIGH2, 0.480},
            { VoiceEncodingFactor.AUDIO256BIT_4BIT_5BIT_HIGH,  0.470},
            { VoiceEncodingFactor.AUDIO256BIT_4BIT_5BIT,       0.465},
            { VoiceEncodingFactor.AUDIO256BIT_4BIT_LOW,        0.460},
            { VoiceEncodingFactor.AUDIO256BIT_PRIORITY_FIRST,  0.450},
        };
    }

    /// <summary>
    /// Per-mode parameter set as stored in Constants.EnocdeConstant. It implements both the typed
    /// and the untyped clone interface, so a caller can copy an entry before changing values rather
    /// than altering the shared table.
    /// </summary>
    internal class IxbeZoEnocdeConstants : Quaneno.Util.ICloneable<IxbeZoEnocdeConstants>, System.ICloneable
    {
        internal double ErrorWeight { get; set; }
        internal double TargetRomSize { get; set; }
        internal Dictionary<VoiceEncodingFactor, byte> TargetSamplesPercent { get; set; }
        internal UInt16 FrameSize { get; set; }

        internal  byte MaxLength { get; set; }

        /// <summary>
        /// Defaults to FRAME_SIZE_4BIT (26) when an initializer omits it, which is the case for the
        /// last seven table entries.
        /// </summary>
        internal byte MinLength { get; set; } = Constants.FRAME_SIZE_4BIT;

        internal bool Force4Bit { get; set; }

        /// <summary>
        /// Declared as short, while MaxLength and MinLength are bytes. It stays 0 for every entry
        /// that does not set it.
        /// </summary>
        internal short ForceMinLength { get; set; }


        public IxbeZoEnocdeConstants Clone()
        {
            // MemberwiseClone makes a shallow copy. The numeric and bool fields become
            // independent, but TargetSamplesPercent is the same dictionary object as in the
            // source, so editing it through a clone also changes the table entry.
            return (IxbeZoEnocdeConstants)MemberwiseClone();
        }

        object System.ICloneable.Clone()
        {
            // Delegates to the typed Clone, so both interfaces yield the same kind of copy.
            return this.Clone();
        }
    }

    /// <summary>
    /// One frame of samples with the attributes used to code it. DataList holds the input samples
    /// and DecodeDataList the decoded ones, and Resize brings both lists to the same length.
    /// </summary>
    internal class FrameData
    {
        internal List<Int16> DataList { get; set; } = new List<Int16>();
        internal List<Int16> DecodeDataList { get; set; } = new List<Int16>();
        /// <summary>
        /// A new frame starts in AUDIO256BIT_MIX with Scale 0 and Magnification 1 until a caller
        /// sets otherwise.
        /// </summary>
        internal VoiceEncodingFactor Mode { get; set; } = VoiceEncodingFactor.AUDIO256BIT_MIX;
        internal byte Scale { get; set; } = 0;
        internal byte Magnification { get; set; } = 1;
        /// <summary>
        /// Composite appends these values unchanged, so positions taken from a merged frame are not
        /// shifted by this frame's sample count.
        /// </summary>
        internal List<int> QIOPosition { get; set; } = new List<int>();

        /// <summary>
        /// サウンドリストの次のフレームの圧縮モード
        /// </summary>
        internal VoiceEncodingFactor NextMode { get; set; } = VoiceEncodingFactor.AUDIO256BIT_4BIT;

        internal bool IsMuteMode { get; set; } = false;
        /// <summary>
        /// Compares only IsMuteMode, Scale, Magnification and Mode. Sample lists, QIOPosition and
        /// NextMode are ignored, so frames with different samples but equal attributes count as the
        /// same; a null argument throws on the first member access.
        /// </summary>
        internal bool Same(FrameData frame)
        {
            return this.IsMuteMode == frame.IsMuteMode && this.Scale == frame.Scale && this.Magnification == frame.Magnification && this.Mode == frame.Mode;
        }

        /// <summary>
        /// Appends the other frame's DataList, DecodeDataList and QIOPosition onto this frame in
        /// that order. Mode, Scale, Magnification, NextMode and IsMuteMode keep this frame's
        /// values, and the other frame is not modified.
        /// </summary>
        internal void Composite(FrameData frame)
        {
            DataList.AddRange(frame.DataList);
            DecodeDataList.AddRange(frame.DecodeDataList);
            QIOPosition.AddRange(frame.QIOPosition);
        }

        /// <summary>
        /// Trims each sample list to size, or pads it by repeating its last value, using 0 if the
        /// list is empty. Example: DataList [3, 7] with size 5 becomes [3, 7, 7, 7, 7], and with
        /// size 1 it becomes [3]. The two lists are handled separately, so lists that start at
        /// different lengths both end at size, while QIOPosition is left as it is. A negative size
        /// makes RemoveRange throw.
        /// </summary>
        internal void Resize(int size)
        {
            if (DataList.Count > size)
                DataList.RemoveRange(size, DataList.Count - size);
            if (DecodeDataList.Count > size)
                DecodeDataList.RemoveRange(size, DecodeDataList.Count - size);

            // Padding runs after trimming, so for a given list at most one of the trim and pad
            // branches changes anything.
            if (DataList.Count < size)
                DataList.AddRange(Enumerable.Repeat((DataList.Count == 0 ? (Int16)0 : DataList[DataList.Count - 1]), size - DataList.Count));
            if (DecodeDataList.Count < size)
                DecodeDataList.AddRange(Enumerable.Repeat((DecodeDataList.Count == 0 ? (Int16)0 : DecodeDataList[DecodeDataList.Count - 1]), size - DecodeDataList.Count));
        }
    }

    /// <summary>
    /// Pairs a sampling rate with a byte buffer and a list of QIO signals. All three members are
    /// get-only, but the two lists are mutable, so Signals can only be filled through the list it
    /// returns.
    /// </summary>
    internal class IxbeZoSync
    {
        internal List<byte> Data
        {
            get;
        } = new List<byte>();

        internal List<QIOSignalType> Signals
        {
            get;
        } = new List<QIOSignalType>();

        /// <summary>
        /// The rate and the bytes are fixed at construction; nothing else in the type sets Rate.
        /// </summary>
        internal IxbeZoSync(int rate, IEnumerable<byte> sourceData)
        {
            this.Rate = rate;
            // AddRange enumerates sourceData once and stores the bytes in Data, so later changes
            // to the source collection do not reach Data. A null sourceData throws here.
            this.Data.AddRange(sourceData);
        }

        internal int Rate
        {
            get;
        }
    }
}
