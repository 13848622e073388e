/*
 * Encodes integer samples centred on 256 into a nibble stream for the NX1 chip series, and packs
 * that stream two nibbles per byte for the OTP output. Samples are cut into 1024-sample chunks
 * that are encoded in parallel. Preprocess splits each chunk into same-sign runs. Long runs are
 * quantized as whole frames against the Bit5 table, and short or merged runs are cut into Bit4
 * frames that carry a sign bit per sample, with raw PCM frames where the squared-error budget
 * cannot be met. GenerateEvData then writes the frames in order as header and sample nibbles,
 * interleaving entries from the QIO sequence that GetQioVoiceEncode builds from the two Syncs
 * signals. The per-factor error limits are written into the two shared ScaleTypeConfig instances
 * before any chunk task reads them.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Encode.NY3
{
    /// <summary>
    /// Reads EncodeDatas, SampleRate, QioCoding and Syncs from the base encoder and keeps two
    /// ScaleTypeConfig instances whose error limits are instance state rewritten by every
    /// CompressData call.
    /// </summary>
    internal class NY3CBEncoder : AbstractNY3Encoder
    {
        /// <summary>
        /// Clamp bounds for PCM samples once the 256 offset is removed. Halving 252 gives 126,
        /// which keeps the stored value below 0x80, the boundary GenerateEvData uses to tell
        /// negative from positive values; an unclamped 256 would halve to 128 and be read as
        /// negative.
        /// </summary>
        private const short ENCODE_UPPER_LIMIT = 252;
        private const short ENCODE_LOWER_LIMIT = -252;
        /// <summary>
        /// Samples per chunk. Each chunk is encoded by an independent parallel task, so runs and
        /// frames never span a chunk boundary, and MergeFrame only joins frames inside one chunk.
        /// </summary>
        private const int MaxFrameSize = 1024;

        /// <summary>
        /// Error factors by scale type and encoding factor. GenerateFrames multiplies the chosen
        /// factor by a run's peak magnitude to get the run's summed squared-error budget, so larger
        /// factors allow more error before a span is closed or falls back to PCM. CompressData
        /// copies one entry per type into the configs, and a factor missing from an inner
        /// dictionary makes that lookup throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<ScaleType, Dictionary<VoiceEncodingFactor, double>> FrameEELimit = new Dictionary<ScaleType, Dictionary<VoiceEncodingFactor, double>>
                                                                                                       {
                                                                                                           {
                                                                                                               ScaleType.Bit4, new Dictionary<VoiceEncodingFactor, double>
                                                                                                                               {
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_1801bps_A0, (double)0.02
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_1871bps_A1, (double)0.022
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_1915bps_A2, (double)0.024
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_1972bps_A3, (double)0.027
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2002bps_A4, (double)0.03
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2164bps_A5, (double)0.04
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2348bps_A6, (double)0.05
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2432bps_A7, (double)0.06
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2562bps_A8, (double)0.065
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2657bps_A9, (double)0.07
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2735bps_AA, (double)0.08
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2784bps_AB, (double)0.095
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2844bps_AC, (double)0.12
                                                                                                                                   }
                                                                                                                               }
                                                                                                           },
                                                                                                           {
                                                                                                               ScaleType.Bit5, new Dictionary<VoiceEncodingFactor, double>
                                                                                                                               {
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_1801bps_A0, 0.06
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_1871bps_A1, 0.07
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_1915bps_A2, 0.075
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_1972bps_A3, 0.08
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2002bps_A4, 0.09
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2164bps_A5, 0.1
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2348bps_A6, 0.12
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2432bps_A7, 0.13
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2562bps_A8, 0.14
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2657bps_A9, 0.15
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2735bps_AA, 0.16
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2784bps_AB, 0.17
                                                                                                                                   },
                                                                                                                                   {
                                                                                                                                       VoiceEncodingFactor.Fixed_2844bps_AC, 0.18
                                                                                                                                   }
                                                                                                                               }
                                                                                                           }
                                                                                                       };

        /// <summary>
        /// Run-length thresholds by sample-rate bucket and factor. In Preprocess a same-sign run
        /// keeps its sign, and is later coded with the Bit5 table, only when its length exceeds
        /// this value; shorter runs become -1 segments. With SampleRate 11025 the bucket is K12, so
        /// Fixed_1801bps_A0 gives a threshold of 5.
        /// </summary>
        private readonly Dictionary<SampleRateType, Dictionary<VoiceEncodingFactor, int>> SingleSideLimit = new Dictionary<SampleRateType, Dictionary<VoiceEncodingFactor, int>>
                                                                                                    {
                                                                                                        {
                                                                                                            SampleRateType.K08,
                                                                                                            new Dictionary
                                                                                                            <VoiceEncodingFactor, int>
                                                                                                                {
                                                                                                                    { VoiceEncodingFactor.Fixed_1801bps_A0, 3 },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_1871bps_A1,
                                                                                                                        3
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_1915bps_A2,
                                                                                                                        4
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_1972bps_A3,
                                                                                                                        5
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2002bps_A4,
                                                                                                                        6
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2164bps_A5,
                                                                                                                        7
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2348bps_A6,
                                                                                                                        8
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2432bps_A7,
                                                                                                                        9
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2562bps_A8,
                                                                                                                        10
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2657bps_A9,
                                                                                                                        12
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2735bps_AA,
                                                                                                                        15
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2784bps_AB,
                                                                                                                        18
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2844bps_AC,
                                                                                                                        22
                                                                                                                    }
                                                                                                                }
                                                                                                        },
                                                                                                        {
                                                                                                            SampleRateType.K12,
                                                                                                            new Dictionary
                                                                                                            <VoiceEncodingFactor, int>
                                                                                                                {
                                                                                                                    { VoiceEncodingFactor.Fixed_1801bps_A0, 5 },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_1871bps_A1,
                                                                                                                        5
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_1915bps_A2,
                                                                                                                        6
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_1972bps_A3,
                                                                                                                        7
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2002bps_A4,
                                                                                                                        8
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2164bps_A5,
                                                                                                                        9
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2348bps_A6,
                                                                                                                        10
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2432bps_A7,
                                                                                                                        11
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2562bps_A8,
                                                                                                                        13
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2657bps_A9,
                                                                                                                        16
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2735bps_AA,
                                                                                                                        20
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2784bps_AB,
                                                                                                                        28
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2844bps_AC,
                                                                                                                        36
                                                                                                                    }
                                                                                                                }
                                                                                                        },
                                                                                                        {
                                                                                                            SampleRateType.K13,
                                                                                                            new Dictionary
                                                                                                            <VoiceEncodingFactor, int>
                                                                                                                {
                                                                                                                    { VoiceEncodingFactor.Fixed_1801bps_A0, 5 },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_1871bps_A1,
                                                                                                                        6
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_1915bps_A2,
                                                                                                                        7
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_1972bps_A3,
                                                                                                                        8
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2002bps_A4,
                                                                                                                        9
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2164bps_A5,
                                                                                                                        10
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2348bps_A6,
                                                                                                                        11
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2432bps_A7,
                                                                                                                        13
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2562bps_A8,
                                                                                                                        16
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2657bps_A9,
                                                                                                                        19
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2735bps_AA,
                                                                                                                        22
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2784bps_AB,
                                                                                                                        26
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2844bps_AC,
                                                                                                                        32
                                                                                                                    }
                                                                                                                }
                                                                                                        },

                                                                                                        {
                                                                                                            SampleRateType.K15,
                                                                                                            new Dictionary
                                                                                                            <VoiceEncodingFactor, int>
                                                                                                                {
                                                                                                                    { VoiceEncodingFactor.Fixed_1801bps_A0, 4 },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_1871bps_A1,
                                                                                                                        5
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_1915bps_A2,
                                                                                                                        6
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_1972bps_A3,
                                                                                                                        7
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2002bps_A4,
                                                                                                                        8
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2164bps_A5,
                                                                                                                        10
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2348bps_A6,
                                                                                                                        15
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2432bps_A7,
                                                                                                                        19
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2562bps_A8,
                                                                                                                        22
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2657bps_A9,
                                                                                                                        25
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2735bps_AA,
                                                                                                                        30
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2784bps_AB,
                                                                                                                        35
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2844bps_AC,
                                                                                                                        42
                                                                                                                    }
                                                                                                                }
                                                                                                        },
                                                                                                        {
                                                                                                            SampleRateType.K17,
                                                                                                            new Dictionary
                                                                                                            <VoiceEncodingFactor, int>
                                                                                                                {
                                                                                                                    { VoiceEncodingFactor.Fixed_1801bps_A0, 4 },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_1871bps_A1,
                                                                                                                        5
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_1915bps_A2,
                                                                                                                        6
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_1972bps_A3,
                                                                                                                        7
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2002bps_A4,
                                                                                                                        8
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2164bps_A5,
                                                                                                                        10
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2348bps_A6,
                                                                                                                        14
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2432bps_A7,
                                                                                                                        18
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2562bps_A8,
                                                                                                                        25
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2657bps_A9,
                                                                                                                        29
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2735bps_AA,
                                                                                                                        33
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2784bps_AB,
                                                                                                                        42
                                                                                                                    },
                                                                                                                    {
                                                                                                                        VoiceEncodingFactor.Fixed_2844bps_AC,
                                                                                                                        60
                                                                                                                    }
                                                                                                                }
                                                                                                        }
                                                                                                    };

        /// <summary>
        /// Sample-rate buckets whose underlying values act as upper bounds. GetSingleSide relies on
        /// Enum.GetValues returning them in ascending value order, which holds for these positive
        /// values.
        /// </summary>
        private enum SampleRateType
        {
            K08 = 8000,
            K12 = 12000,
            /// <summary>
            /// K13 holds 14000, so rates from 12001 to 14000 fall into this bucket.
            /// </summary>
            K13 = 14000,
            K15 = 16000,
            K17 = 17000
        }

        /// <summary>
        /// Bit4 levels: 22 rows, each starting at 0 and rising across 8 columns. A Bit4 frame's
        /// ScaleCode selects the row, and each sample stores its column index in the low three
        /// bits, with bit 3 marking a positive sample.
        /// </summary>
        private static readonly ushort[,] Bit4ScaleTable =
        {
            { 0, 2, 5, 9, 12, 17, 22, 28 },
            { 0, 4, 9, 16, 23, 31, 40, 50 },
            { 0, 6, 13, 22, 33, 45, 59, 74 },
            { 0, 8, 18, 30, 43, 59, 77, 98 },
            { 0, 10, 23, 36, 53, 73, 97, 122 },
            { 0, 12, 27, 44, 64, 87, 115, 146 },
            { 0, 1, 3, 4, 7, 9, 12, 16 },
            { 0, 3, 7, 12, 17, 24, 31, 40 },
            { 0, 5, 12, 19, 27, 37, 49, 63 },
            { 0, 7, 16, 26, 38, 51, 68, 86 },
            { 0, 9, 20, 33, 48, 66, 88, 112 },
            { 0, 11, 25, 41, 60, 81, 106, 136 },
            { 0, 13, 29, 47, 69, 94, 125, 160 },
            { 0, 14, 32, 52, 75, 101, 134, 170 },
            { 0, 15, 34, 55, 80, 109, 143, 184 },
            { 0, 16, 35, 58, 84, 116, 152, 196 },
            { 0, 17, 38, 62, 90, 123, 162, 206 },
            { 0, 18, 39, 65, 95, 131, 171, 220 },
            { 0, 19, 42, 67, 99, 137, 179, 230 },
            { 0, 20, 44, 71, 105, 142, 187, 238 },
            { 0, 21, 46, 76, 108, 148, 195, 250 },
            { 0, 22, 47, 78, 113, 154, 200, 253 }
        };

        /// <summary>
        /// Bit5 levels: 16 rows of 15 rising columns. Samples of long single-sign runs store only
        /// the column index, because the run's sign is carried by the frame's Sign and header
        /// instead.
        /// </summary>
        private static readonly ushort[,] Bit5ScaleTable =
        {
            { 0, 1, 2, 3, 5, 6, 8, 10, 11, 13, 15, 16, 19, 21, 24 },
            { 0, 2, 4, 7, 10, 13, 16, 20, 23, 26, 30, 34, 39, 43, 48 },
            { 0, 4, 7, 11, 15, 20, 24, 29, 35, 40, 45, 51, 58, 64, 71 },
            { 0, 4, 9, 14, 21, 27, 33, 40, 46, 53, 61, 69, 78, 87, 95 },
            { 0, 6, 12, 19, 25, 33, 41, 48, 57, 66, 76, 87, 96, 108, 118 },
            { 0, 7, 14, 22, 31, 40, 50, 59, 70, 80, 91, 104, 116, 129, 143 },
            { 0, 8, 17, 26, 36, 45, 56, 68, 79, 92, 105, 119, 133, 149, 163 },
            { 0, 9, 18, 28, 38, 49, 62, 72, 86, 98, 112, 126, 142, 157, 175 },
            { 0, 9, 19, 29, 40, 52, 64, 75, 89, 103, 117, 134, 149, 166, 185 },
            { 0, 9, 20, 31, 42, 54, 67, 80, 94, 110, 125, 141, 158, 176, 195 },
            { 0, 10, 21, 32, 44, 57, 70, 84, 99, 113, 131, 148, 164, 184, 205 },
            { 0, 11, 22, 34, 47, 60, 74, 88, 104, 120, 137, 155, 174, 193, 214 },
            { 0, 11, 23, 36, 50, 63, 77, 93, 109, 127, 143, 162, 182, 202, 224 },
            { 0, 11, 24, 37, 51, 65, 81, 97, 114, 132, 150, 169, 190, 212, 235 },
            { 0, 12, 25, 39, 55, 68, 85, 101, 119, 138, 156, 177, 199, 221, 245 },
            { 0, 12, 27, 41, 56, 73, 90, 107, 124, 144, 165, 186, 207, 230, 254 }
        };

        /// <summary>
        /// Maps each scale type to its table. The constructor hands this map to both
        /// ScaleTypeConfig instances, and the quantizer and error sums read rows back through each
        /// config's ScaleTable.
        /// </summary>
        internal static readonly Dictionary<ScaleType, ushort[,]> Scale = new Dictionary<ScaleType, ushort[,]>
                                                                          {
                                                                              { ScaleType.Bit4, Bit4ScaleTable },
                                                                              { ScaleType.Bit5, Bit5ScaleTable }
                                                                          };

        /// <summary>
        /// Read concurrently by every chunk task in GenerateFrames. Their FrameEELimit is
        /// overwritten at the start of each CompressData call, before any task starts.
        /// </summary>
        private readonly ScaleTypeConfig _bit4ScaleTypeConfig;
        private readonly ScaleTypeConfig _bit5ScaleTypeConfig;

        public NY3CBEncoder(EncodeAudioSource wavInfo)
        : base(wavInfo, ChipSeries.NX1)
        {
            // Built once over the shared static tables; FrameEELimit is assigned later, per call.
            _bit4ScaleTypeConfig = new ScaleTypeConfig(Scale, ScaleType.Bit4, 0);
            _bit5ScaleTypeConfig = new ScaleTypeConfig(Scale, ScaleType.Bit5, 0);
        }

        /// <summary>
        /// Fills the per-factor limits, builds frames, then serializes them. Cancellation is raised
        /// as FaultException&lt;EncodingResultCode&gt; with CANCEL_ENCODING. When it is thrown
        /// inside a Parallel loop, it reaches the caller wrapped in an AggregateException. The
        /// finally block still reports 100 to a non-null handler.
        /// </summary>
        internal override CompressDataResult CompressData(VoiceEncodingFactor factor = VoiceEncodingFactor.Default,
                                                          bool isNewScaler = false,
                                                          QIoType qIoType = QIoType.First,
                                                          int iPaddedMuteCnt = 0,
                                                          OptionType optionType = OptionType.Fourth_1nd,
                                                          bool enableQio = true,
                                                          IProgressHandler handler = null,
                                                          CancellationToken cancellationToken = default)
        {
            // try/finally so the final 100 is reported even when encoding throws or is cancelled.
            try
            {
                // These assignments must come before GenerateFrames, whose tasks read the limits.
                // The lookup throws KeyNotFoundException for a factor that is not in the table.
                _bit4ScaleTypeConfig.FrameEELimit = FrameEELimit[ScaleType.Bit4][factor];
                _bit5ScaleTypeConfig.FrameEELimit = FrameEELimit[ScaleType.Bit5][factor];
                // Stored on the base before frames are built and serialized.
                EnableQio = enableQio;

                IProgressHandler framesHandler;
                IProgressHandler evHandler;
                // Frame generation reports through a 0–66 range nested inside a 0–90 range.
                // Without a caller handler, the same nesting sits on a NullProgressHandler, so
                // GenerateFrames always receives a non-null handler, which it calls directly.
                if (handler != null)
                {
                    var tempEvHandle = new RangeProgressHandler(handler, 0, 90);
                    var tempFramesHandler = new RangeProgressHandler(tempEvHandle, 0, 66);
                    evHandler = tempEvHandle;
                    framesHandler = tempFramesHandler;
                }
                else
                {
                    var tempEvProgressHandler = new NullProgressHandler();
                    IProgressHandler tempFramesHandler = new RangeProgressHandler(tempEvProgressHandler, 0, 66);
                    evHandler = tempEvProgressHandler;
                    framesHandler = tempFramesHandler;
                }

                // Frames come back concatenated in chunk order.
                var frames = GenerateFrames(factor, framesHandler, cancellationToken);

                // Serialization reports through a separate 66–99 range built directly on the
                // caller's handler.
                return CompressData(frames, new RangeProgressHandler(handler, 66, 99), cancellationToken);
            }
            finally
            {
                // Runs after success, failure or cancellation.
                handler?.ProgressChange(100);
            }
        }

        /// <summary>
        /// Builds the EV nibble list once and derives the OTP bytes from it. The collection
        /// initializer adds the EV copy before it calls GenerateOtpData, which pads evDatas in
        /// place. The EV entry therefore keeps the unpadded length, and swapping the two entries
        /// would change it.
        /// </summary>
        protected virtual CompressDataResult CompressData(List<FrameData> frameDatas, IProgressHandler handler, CancellationToken cancellationToken)
        {
            // The returned list holds one nibble value per element.
            var evDatas = GenerateEvData(frameDatas, handler, cancellationToken);
            return new CompressDataResult(new Dictionary<EncodeType, List<byte>>
                                          {
                                              {
                                                  EncodeType.EV, new List<byte>(evDatas)
                                              },
                                              {
                                                  EncodeType.OTP, GenerateOtpData(evDatas)
                                              }
                                          });
        }
        
        /// <summary>
        /// Packs two nibbles per byte, the first into the high half. For example, [0xF, 0xE, 0x3]
        /// is padded to [0xF, 0xE, 0x3, 0xF] and yields [0xFE, 0x3F].
        /// </summary>
        protected List<byte> GenerateOtpData(List<byte> evDatas)
        {
            // Same list instance as the argument, so the padding below is visible to the caller.
            List<byte> listOfByte = evDatas;

            // Adds at most one 0xF, making the count even so that i + 1 is always in range below.
            // An empty list yields an empty result.
            while (listOfByte.Count % 2 != 0)
                listOfByte.Add((byte)0xF);
            List<byte> otpDatas = new List<byte>();
            // Only the low nibble of each input byte survives: the first is shifted into bits 7–4
            // and the second is masked into bits 3–0.
            for (int i = 0; i < listOfByte.Count; i += 2)
                otpDatas.Add((byte)((((listOfByte[i] << 4) & 0xF0) | (listOfByte[i + 1] & 0x0F))));
            return otpDatas;
        }

        #region Encode

        /// <summary>
        /// Splits EncodeDatas into chunks, encodes each chunk in parallel into its own frame list,
        /// then joins the lists in chunk order while merging adjacent Bit4 frames that share a
        /// scale. Inside a chunk, Preprocess supplies sign runs. A run with Sign 0 or 1 becomes one
        /// Bit5 frame or one PCM frame. A Sign -1 run is cut into Bit4 frames whose squared error
        /// fits the budget, with one-sample PCM frames where no row fits.
        /// </summary>
        private List<FrameData> GenerateFrames(VoiceEncodingFactor factor, IProgressHandler handler,
                                               CancellationToken cancellationToken)
        {
            List<FrameData> frameDatas = new List<FrameData>();
            // Run-length threshold for this SampleRate and factor, shared by every chunk's
            // Preprocess call.
            int singleSide = GetSingleSide(factor);
            // Ceiling division of the sample count by 1024. For 2500 samples, 2500 % 1024 = 452,
            // padding by 572 gives 3072, and the result is 3 chunks. With 0 samples the result is
            // 0 chunks, both loops do nothing, and an empty list is returned.
            int chunks = ((EncodeDatas.Count % MaxFrameSize == 0
                                       ? 0
                                       : (MaxFrameSize - (EncodeDatas.Count % MaxFrameSize)))
                         + EncodeDatas.Count) / MaxFrameSize;
            // One list per chunk, so each parallel iteration appends only to its own list. The
            // lists are joined sequentially afterwards, which keeps frame order independent of
            // task scheduling.
            List<FrameData>[] tempFrameDatas = new List<FrameData>[chunks];
            for (var i = 0; i < chunks; i++) tempFrameDatas[i] = new List<FrameData>();
            // Each finished chunk adds one increment. The thread-safe wrapper is there because
            // completions arrive from several worker threads.
            IProgressHandler progressHandler = new IncrementProgressHandler(
                new ThreadSafeProgressHandler(new RangeProgressHandler(handler, 0, 90)), chunks);
            // Exceptions thrown in this body, including the cancellation FaultException, reach the
            // caller wrapped in an AggregateException by Parallel.For.
            Parallel.For(0,
                         chunks,
                         (i) =>
                         {
                             // Cancellation is checked per chunk, per run and per sample, so it
                             // takes effect within one sample.
                             if (cancellationToken.IsCancellationRequested)
                                 throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                             
                             // Per-sample arrays of row indexes for the frame being built; the
                             // list is cleared whenever a frame is emitted.
                             var itemData = new List<byte[]>();
                             // endCount is a length, not an end index. The last chunk gets the
                             // remainder; with 2500 samples, chunk 2 gets 452.
                             var startCount = i * MaxFrameSize;
                             var endCount = ((startCount + MaxFrameSize) > EncodeDatas.Count) ? (EncodeDatas.Count - startCount) : MaxFrameSize;
                             // Offset of the current run inside the chunk. It advances by each
                             // run's Count, which works because Preprocess returns runs in sample
                             // order whose counts sum to the chunk length. A one-sample chunk
                             // yields no runs and so no frames.
                             var preFinish = 0;
                             // Persists across the runs of this chunk. PCM frames record the last
                             // Bit5 row chosen, or 0 if none has been chosen yet.
                             var scaleIndex = 0;
                             foreach (var item in Preprocess(startCount, endCount, singleSide, cancellationToken))
                             {
                                 if (cancellationToken.IsCancellationRequested)
                                     throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                 
                                 // Set once some row's error is under budget. In the Sign -1 path
                                 // it stays set until the current frame is closed.
                                 var scaleFits = false;
                                 switch (item.Sign)
                                 {
                                     // Sign 0 or 1 marks a run longer than the single-side
                                     // threshold. It is quantized with the Bit5 configuration,
                                     // stores only magnitude indexes, and becomes a single frame.
                                     case int n when n >= 0: //4bit
                                         // Budget for the run's summed squared error: floor((limit
                                         // × MaxData + 1) × Count). With a limit of 0.06, MaxData
                                         // 100 and 10 samples, this is floor(7 × 10) = 70. Because
                                         // Count ≥ 1, the budget is always at least 1.
                                         var errorLimit = Math.Floor((_bit5ScaleTypeConfig.FrameEELimit*item.MaxData + 1)*
                                                                     item.Count);
                                         // One running error sum per scale row, filled for every
                                         // row so the best row can be chosen after the whole run
                                         // has been seen.
                                         var eesSum = new double[_bit5ScaleTypeConfig.MaxNumber];

                                         for (var j = 0; j < item.Count; j++)
                                         {
                                             if (cancellationToken.IsCancellationRequested)
                                                 throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                             
                                             // Magnitude only; the run's sign is carried by the
                                             // frame's Sign, not by the stored indexes.
                                             int absDatum = Math.Abs(EncodeDatas[startCount + preFinish + j] - 256);
                                             var eesItem = new byte[eesSum.Length];
                                             for (var k = 0; k < eesSum.Length; k++)
                                             {
                                                  // Nearest column in row k for this magnitude; the
                                                  // squared distance to that level is added to row k's
                                                  // sum.
                                                  var scaleValue = GetScaleValue(absDatum, k, _bit5ScaleTypeConfig);
                                                 //计算达到2阶循环ＥＥ大小
                                                 eesSum[k] += Math.Pow(absDatum - _bit5ScaleTypeConfig.ScaleTable[k, scaleValue], 2);
                                                 eesItem[k] = scaleValue;
                                             }
                                             // itemData keeps every row's index for each sample,
                                             // so once the row is chosen the frame can take that
                                             // column from each entry without quantizing again.
                                             itemData.Add(eesItem);
                                         }
                                         
                                         // The run fits when at least one row's total is strictly
                                         // below the budget.
                                         if (eesSum.Count(ee => ee < errorLimit) > 0)
                                             scaleFits = true;

                                         // Runs always have Count ≥ 1, so with QioCoding on this
                                         // branch is always taken. The Sign 2 PCM fallback below
                                         // is then reached only when QioCoding is off and no row
                                         // fits.
                                         if (scaleFits || (QioCoding && item.Count > 0))
                                         {
                                             // Lowest-indexed row with the smallest total error.
                                             scaleIndex = GetMinScaleIndex(eesSum, _bit5ScaleTypeConfig);
                                             var tempFrame = new FrameData
                                                             {
                                                                 DataList = new List<ushort>(),
                                                                 ScaleCode = (byte) scaleIndex,
                                                                 Sign = item.Sign
                                                             };
                                             // One column index per sample, in sample order.
                                             foreach (var t in itemData) tempFrame.DataList.Add(t[scaleIndex]);

                                             // Only this chunk's list is written from this task.
                                             tempFrameDatas[i].Add(tempFrame);
                                             itemData.Clear();
                                         }
                                         else
                                         {
                                             // PCM fallback for the whole run, marked Sign 2.
                                             // GenerateEvData writes no ScaleCode for Sign 2
                                             // frames.
                                             var tempFrame = new FrameData
                                                             {
                                                                 DataList = new List<ushort>(),
                                                                 ScaleCode = (byte) scaleIndex,
                                                                 Sign = 2
                                                             };
                                             // itemData holds one entry per sample of the run
                                             // here, so every sample of the run is written raw.
                                             for (var m = 0; m < itemData.Count; m++)
                                             {
                                                 // Raw sample minus the offset, clamped to ±252 so
                                                 // that the halved value stays under 0x80.
                                                 var data = EncodeDatas[startCount + preFinish + m] - 256;
                                                 if (data < ENCODE_LOWER_LIMIT)
                                                     data = ENCODE_LOWER_LIMIT;
                                                 else if (data > ENCODE_UPPER_LIMIT)
                                                     data = ENCODE_UPPER_LIMIT;

                                                 // The arithmetic shift halves the value, rounding
                                                 // toward negative infinity, and the mask clears bit
                                                 // 0 so GenerateEvData can use that bit as the
                                                 // frame-end flag. For example, 101 gives 50. -100
                                                 // gives -50, stored as 0xFFCE, which GenerateEvData
                                                 // treats as negative because it exceeds 0x7F.
                                                 tempFrame.DataList.Add((ushort) (((data >> 1) & 0xFFFE)));
                                             }

                                             tempFrameDatas[i].Add(tempFrame);
                                             itemData.Clear();
                                         }
                                         break;
                                     // Sign -1 covers short or merged runs that can mix signs.
                                     // They are quantized with the Bit4 configuration, keep the
                                     // sign per sample in bit 3, and are cut into several frames
                                     // as the error budget is used up.
                                     default: //Segment
                                         errorLimit = Math.Floor((_bit4ScaleTypeConfig.FrameEELimit*item.MaxData + 1)*
                                                                 item.Count);
                                         // Reset for each run, and again each time a frame is
                                         // closed below.
                                         eesSum = new double[_bit4ScaleTypeConfig.MaxNumber];
                                         for (var j = 0; j < item.Count; j++)
                                         {
                                             if (cancellationToken.IsCancellationRequested)
                                                 throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                             
                                             // Raw value with the offset kept; its sign is read
                                             // from it below.
                                             var datum = EncodeDatas[startCount + preFinish + j];
                                             var absDatum = Math.Abs(datum - 256);
                                             var eesItem = new byte[eesSum.Length];
                                             for (var k = 0; k < eesSum.Length; k++)
                                             {
                                                 // A sample exactly at 256 adds no error to any row
                                                 // and keeps index 0 in every row. With fresh sums at
                                                 // 0 and a budget of at least 1, such a sample cannot
                                                 // by itself close a frame unless it is the run's
                                                 // last sample.
                                                 if (datum == 256)
                                                     continue;
                                                 var scaleValue = GetScaleValue(absDatum, k, _bit4ScaleTypeConfig);
                                                 eesSum[k] += Math.Pow(
                                                     absDatum - _bit4ScaleTypeConfig.ScaleTable[k, scaleValue], 2);
                                                 // datum is above 256 here because 256 was skipped,
                                                 // so bit 3 marks a positive sample. For example,
                                                 // datum 266 has magnitude 10, which maps to row 0
                                                 // column 3 (level 9) and is stored as 0xB.
                                                 if (datum >= 256)
                                                     scaleValue = (byte) (scaleValue | 0x8);
                                                 eesItem[k] = scaleValue;
                                             }

                                             // Added before the checks, so the sample that
                                             // exhausts the budget belongs to the frame being
                                             // closed.
                                             itemData.Add(eesItem);
                                             // Number of rows still under budget after this
                                             // sample.
                                             var count = eesSum.Count(ee => ee < errorLimit);
                                             if (count > 0)
                                                 scaleFits = true;
                                             // A Bit4 frame is closed when a span that fitted
                                             // earlier has just exceeded the budget in every row,
                                             // or at the run's last sample whether it fits or not.
                                             if (((count == 0) & scaleFits) || (j == (item.Count - 1)))
                                             {
                                                 // The closing sample is already included in eesSum
                                                 // and itemData; as elsewhere, the lowest-indexed row
                                                 // with the least error wins.
                                                 var minScaleIndex = GetMinScaleIndex(eesSum, _bit4ScaleTypeConfig);
                                                 var tempFrame = new FrameData
                                                                 {
                                                                     DataList = new List<ushort>(),
                                                                     ScaleCode = (byte) minScaleIndex,
                                                                     Sign = -1
                                                                 };
                                                 // Column index per sample from the chosen row, with
                                                 // bit 3 set where the sample is positive.
                                                 foreach (var t in itemData) tempFrame.DataList.Add(t[minScaleIndex]);

                                                 tempFrameDatas[i].Add(tempFrame);
                                                 // Fresh sums and flags, so the next frame's budget
                                                 // starts from zero.
                                                 eesSum = new double[_bit4ScaleTypeConfig.MaxNumber];
                                                 scaleFits = false;
                                                 itemData.Clear();
                                             }
                                             else if (count == 0) //5bit
                                             {
                                                 // Reached only when no row fitted the first sample
                                                 // after the last reset, because every earlier sample
                                                 // either closed a frame or set scaleFits. itemData
                                                 // therefore holds just this sample, which becomes a
                                                 // one-sample PCM frame with Sign -2.
                                                 var tempFrame = new FrameData
                                                                 {
                                                                     DataList = new List<ushort>(),
                                                                     ScaleCode = (byte) scaleIndex,
                                                                     Sign = -2
                                                                 };
                                                 for (var m = 0; m < itemData.Count; m++)
                                                 {
                                                     // With a single entry in itemData, m is 0 and the
                                                     // index resolves to sample j of the run.
                                                     var data = EncodeDatas[startCount + preFinish + m + j] - 256;
                                                     if (data < ENCODE_LOWER_LIMIT)
                                                         data = ENCODE_LOWER_LIMIT;
                                                     else if (data > ENCODE_UPPER_LIMIT)
                                                         data = ENCODE_UPPER_LIMIT;

                                                     // Same halving and bit-0 clearing as the Sign 2
                                                     // path.
                                                     tempFrame.DataList.Add((ushort) (((data >> 1) & 0xFFFE)));
                                                 }

                                                 tempFrameDatas[i].Add(tempFrame);
                                                 eesSum = new double[_bit4ScaleTypeConfig.MaxNumber];
                                                 scaleFits = false;
                                                 itemData.Clear();
                                             }
                                         }

                                         itemData.Clear();

                                         break;
                                 }

                                 // Moves the offset past this run so the next run reads its own
                                 // samples.
                                 preFinish += item.Count;
                             }
                             // One tick per finished chunk.
                             progressHandler.ProgressChange(1);
                         });

            // The merge phase reports through the 90–100 part of the frame handler. It runs on
            // this thread, so there is no thread-safe wrapper.
            progressHandler = new IncrementProgressHandler( new RangeProgressHandler(handler, 90, 100), chunks);
            for (var i = 0; i < chunks; i++)
            {
                
                // Index of this chunk's first frame, so merging never joins a frame with the
                // previous chunk's last frame.
                var start = frameDatas.Count;
                
                frameDatas.AddRange(tempFrameDatas[i]);
                // Joins neighbouring Bit4 frames that share a ScaleCode; see MergeFrame.
                if (frameDatas.Count != 0)
                    MergeFrame(start, frameDatas);
                progressHandler?.ProgressChange(1);
            }
            
            
            // handler is non-null here because CompressData always passes a RangeProgressHandler.
            handler.ProgressChange(100);
            return frameDatas;
        }

        /// <summary>
        /// Writes each frame as a header followed by its samples, one nibble per element, and ends
        /// the stream with 0xF, 0xF. With QIO on, one QIO entry is consumed per sample across all
        /// frames in order, and queued entries are inserted between samples of compressed frames.
        /// </summary>
        protected virtual List<byte> GenerateEvData(List<FrameData> frameDatas, IProgressHandler handler, CancellationToken cancellationToken)
        {
            handler.ProgressChange(0);
            // GetQioVoiceEncode is a computed property, so this builds the whole QIO sequence. It
            // must hold at least one entry per encoded sample, or the indexing below runs past its
            // end.
            var qioDatas = QioCoding ? GetQioVoiceEncode : new List<byte>();
            // Frames are cloned before the Bit4 remap below writes into DataList.
            var tempList = frameDatas.Select(item => item.Clone()).ToList();
            var datas = new List<byte>();
            var qioList = new List<byte>();

            // Bit4 remap: a value whose low three bits are 0 becomes 7, with bit 3 dropped, and
            // any other value drops by one. So 0 → 7, 0x8 → 7, 0x9 → 0x8 and 0xB → 0xA. Each inner
            // iteration writes only its own element.
            Parallel.ForEach(tempList, frameData =>
                                       {
                                           if (cancellationToken.IsCancellationRequested)
                                               throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                           // Only Bit4 frames are remapped; other frames return at
                                           // once.
                                           if (frameData.Sign != -1) return;
                                           Parallel.For(0, frameData.DataList.Count, j =>
                                                                                     {
                                                                                         if ((frameData.DataList[j] & 7) == 0)
                                                                                             frameData.DataList[j] = 7;
                                                                                         else
                                                                                             frameData.DataList[j]--;
                                                                                     });
                                       });


            // Pre-incremented before use, so the first sample reads qioDatas[0].
            var qioSampleCount = -1;
            // Whether the previous frame was PCM (Sign 2 or -2), which decides the form of the
            // next header.
            bool prevIsPcm = false;
            // One progress task per frame.
            MultiTaskProgressProvider provider = new MultiTaskProgressProvider(tempList.Count, new RangeProgressHandler(handler, 0, 99));
            // A sequential ForEach keeps the output in frame order, and a cancellation
            // FaultException thrown here is not wrapped.
            tempList.ForEach(frameData =>
                             {
                                 if (cancellationToken.IsCancellationRequested)
                                     throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                 // Each frame reports 0 and then 100 through its own task handler.
                                 IProgressHandler itemHandler = provider.CreateWrapperHandlerForTask();
                                 itemHandler.ProgressChange(0);
                                 // The first switch writes the header; the second writes the
                                 // samples.
                                 switch (frameData.Sign)
                                 {
                                     // A new PCM stretch starts with 0xF, 0xE. When the previous
                                     // frame was also PCM, bit 0 of the last nibble, set as that
                                     // frame's end flag, is cleared instead, so the two frames
                                     // form one continuous PCM stretch.
                                     case 2:
                                     case -2:
                                         if (!prevIsPcm)
                                             datas.AddRange(new byte[] { 0xF, 0xE });
                                         else datas[datas.Count - 1] = (byte)(datas[datas.Count - 1] & 0xFE);
                                         prevIsPcm = true;
                                         break;
                                     // Compressed-frame headers get a leading 0xF, except directly
                                     // after a PCM frame, whose last nibble carries bit 0 set.
                                     // Sign 1 frames then write 11 and the Bit5 row.
                                     case 1:
                                         if (prevIsPcm) prevIsPcm = false;
                                         else datas.Add(0xf);
                                         datas.AddRange(new byte[] { 11, frameData.ScaleCode });
                                         break;
                                     // Sign 0 frames write 9 before the Bit5 row.
                                     case 0:
                                         if (prevIsPcm) prevIsPcm = false;
                                         else datas.Add(0xf);
                                         datas.AddRange(new byte[] { 9, frameData.ScaleCode });
                                         break;
                                     // Bit4 rows above 5 get an extra 10 nibble, and
                                     // TwosideScaleIndex then maps the row into one nibble. Row 9
                                     // is written as 10, 3 and row 2 as 6.
                                     case -1:
                                         if (prevIsPcm) prevIsPcm = false;
                                         else datas.Add(0xf);
                                         if (frameData.ScaleCode > 5) datas.Add(10);
                                         datas.Add(TwosideScaleIndex(frameData.ScaleCode));
                                         break;
                                 }
                                 switch (frameData.Sign)
                                 {
                                     case 2:
                                     case -2:

                                         // Each PCM sample becomes two nibbles. The first holds
                                         // bit 3 (set for positive) plus bits 6–4 of the
                                         // magnitude; the second holds bits 3–1, with bit 0 as the
                                         // frame-end flag. For example, a stored 0xFFCE (-50) has
                                         // magnitude 50 and gives nibbles 3 and 2; as the frame's
                                         // last sample, the second becomes 3.
                                         for (var i = 0;
                                              i < frameData.DataList.Count;
                                              i++)
                                         {
                                             if (cancellationToken.IsCancellationRequested)
                                                 throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                             ushort data = frameData.DataList[i];
                                             byte n;
                                             // Values above 0x7F are the stored negatives. Casting
                                             // to short restores the negative value, and Math.Abs
                                             // gives the magnitude.
                                             if (data > 0x7F)
                                             {
                                                 data = (ushort) Math.Abs((short) data);
                                                 n = 0;
                                             }
                                             else
                                                 n = 0x8;



                                             n += (byte) (((data >> 4) & 0x7));//first 4 bit and sign :4bit
                                             // Bits 3–1 of the magnitude; bit 0 is left free for
                                             // the end flag.
                                             byte m = (byte) (((data & 0xE)));//last 4 bit :4bit


                                             // Bit 0 is free because the stored value had it
                                             // cleared.
                                             if (i == frameData.DataList.Count - 1) m++;
                                             datas.AddRange(new byte[] { n, m });

                                             // In PCM frames, QIO entries are only queued; they
                                             // are released between samples of a later compressed
                                             // frame.
                                             if (QioCoding)
                                             {
                                                 // Indexed by global sample position across all
                                                 // frames.
                                                 if (qioDatas[++qioSampleCount] != 0xF)
                                                     qioList.Add(qioDatas[qioSampleCount]);
                                             }
                                             
                                         }

                                         break;
                                     case -1:
                                     case 0:
                                     case 1:
                                         // After each sample except a frame's last, the oldest
                                         // queued QIO entry, if any, is written as 0xF followed by
                                         // the entry. At most one entry is released per sample
                                         // gap, and the rest wait for later frames.
                                         if (QioCoding)
                                         {
                                             for (var m = 0; m < frameData.DataList.Count; m++)
                                             {
                                                 datas.Add((byte)frameData.DataList[m]);
                                                 // 0xF entries are skipped; every other entry is
                                                 // queued.
                                                 if (qioDatas[++qioSampleCount] != 0xF)
                                                     qioList.Add(qioDatas[qioSampleCount]);
                                                 // No QIO entry follows a frame's last sample, so the
                                                 // next header follows the data directly.
                                                 if ((m != (frameData.DataList.Count - 1)) && qioList.Count > 0)
                                                 {
                                                     // 0xF escape, then one queued entry, oldest first.
                                                     datas.Add(0xF);
                                                     datas.Add(qioList[0]);
                                                     qioList.RemoveAt(0);
                                                 }
                                             }
                                         }
                                         else
                                             datas.AddRange((from data in frameData.DataList select (byte) data));

                                         break;
                                 }
                                 itemHandler.ProgressChange(100);
                             });

            
            // Stream terminator.
            datas.AddRange(new byte[] { 0xF, 0xF});
            handler.ProgressChange(100);
            return datas;
        }

        /// <summary>
        /// Splits one chunk into runs of same-signed samples, with the offset removed and 0 counted
        /// as positive. A record's Sign is 1 for positive or 0 for negative when Count exceeds
        /// singleSide, and -1 otherwise; MergeFlag then joins neighbouring -1 records. For length 2
        /// or more the counts add up to length, which GenerateFrames relies on to index samples.
        /// With length 1 the loop never runs and the result is empty.
        /// </summary>
        private IEnumerable<FlagData> Preprocess(int startCount, int length, int singleSide, CancellationToken cancellationToken)
        {
            var results = new List<FlagData>();
            // temp holds the previous sample. Mapping 0 to 1 means the sign products below never
            // see zero.
            var temp = EncodeDatas[startCount] - 256;
            if (temp == 0) temp = 1;
            var count = 1;
            // Code of the run in progress: 1 positive, 0 negative.
            var sign = temp > 0 ? 1 : 0;
            var maxData = 0;
            // Starts at 1 because the first sample is already the current run's first member.
            for (var i = 1; i < length; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        
                // Sample i of the chunk with the offset removed.
                var enc= EncodeDatas[startCount + i] - 256;
                if (enc == 0) enc = 1;
                // Largest magnitude seen since the last reset.
                if (Math.Abs(enc) > maxData) maxData = Math.Abs(enc);

                //同号
                if (enc*temp >= 0 && i != (length - 1)) count++;
                else
                {
                    // At the last sample, a same-sign value is counted into the current run, which
                    // is then recorded. A sign change records the run and then a one-sample tail
                    // below.
                    if (i == length - 1 && enc * temp > 0)
                        count++;
                    // Runs no longer than singleSide are recorded as -1. With singleSide 5, six
                    // positives give Sign 1 and five give -1.
                    results.Add(new FlagData { Sign = count > singleSide ? sign : -1, Count = count, MaxData = maxData });
                    if (i == length - 1)
                    {
                        if (enc * temp <= 0)
                        {
                            // One-sample tail with the opposite sign: 0 if the previous run was
                            // positive, 1 if it was negative. Its Count of 1 is below every
                            // SingleSideLimit entry, so MergeFlag turns it into -1.
                            results.Add(new FlagData { Sign = temp > 0 ? 0 : 1, Count = 1, MaxData = Math.Abs(enc) });
                            sign = temp > 0 ? 0 : 1;
                        }
                    }
                    else
                        sign = temp > 0 ? 0 : 1;
                    
                    // Starts a new run with the current sample as its first member.
                    count = 1;
                    maxData = 0;
                }
                // enc is never 0 here, so temp always advances to the current sample.
                if (enc != 0)
                    temp = enc;
            }

            // Records are missing only for one-sample chunks.
            if (results.Count != 0)
                MergeFlag(results, singleSide, cancellationToken);
            

            return results;
        }

        /// <summary>
        /// Demotes any signed record shorter than the threshold to -1, then joins adjacent -1
        /// records by summing their counts and keeping the larger MaxData. Preprocess signs a
        /// record only when its Count exceeds the same threshold, so the demotion step only reaches
        /// the one-sample tail.
        /// </summary>
        private void MergeFlag(IList<FlagData> flagDatas, int singleSideTh, CancellationToken cancellationToken)
        {
            Parallel.ForEach(flagDatas, flagData =>
                                        {
                                            if (cancellationToken.IsCancellationRequested)
                                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                            // Each iteration touches only its own record.
                                            if (flagData.Count < singleSideTh && flagData.Sign != -1)
                                                flagData.Sign = -1;
                                        });
            for (var i = 0; i < flagDatas.Count - 1; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                var temp = flagDatas[i].Sign;
                // Absorbs the following -1 records into record i. The bound stops before the
                // list's final record, which therefore stays separate.
                while (temp == -1 && (i + 1) < flagDatas.Count - 1 && flagDatas[i + 1].Sign == temp)
                {
                    if (cancellationToken.IsCancellationRequested)
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    // Counts add, so the sum over all records still equals the chunk length.
                    flagDatas[i].Count += flagDatas[i + 1].Count;
                    if (flagDatas[i].MaxData < flagDatas[i + 1].MaxData)
                        flagDatas[i].MaxData = flagDatas[i + 1].MaxData;
                    // Removing shifts the next candidate into i + 1, so the loop re-tests the same
                    // position.
                    flagDatas.RemoveAt(i + 1);
                }
            }
        }

        /// <summary>
        /// Joins each Bit4 frame (Sign -1) with the following Bit4 frames that share its ScaleCode,
        /// appending their samples in order, starting from the current chunk's first frame. The
        /// bound keeps the list's final frame from being absorbed.
        /// </summary>
        private void MergeFrame(int start, IList<FrameData> frameDatas)
        {
            for (var i = start; i < frameDatas.Count - 1; i++)
            {
                if (frameDatas[i].Sign == -1)
                {
                    while (frameDatas[i + 1].Sign == -1
                           && (i + 1 < frameDatas.Count - 1) && frameDatas[i + 1].ScaleCode == frameDatas[i].ScaleCode)
                    {
                        // The absorbed frame is removed and the same i is tested against its new
                        // neighbour.
                        frameDatas[i].DataList.AddRange(frameDatas[i + 1].DataList);
                        frameDatas.RemoveAt(i + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a Bit4 row to its header nibble. Rows 0–3 give 4–7, rows 4 and 5 give 12 and 13,
        /// rows above 5 give row − 6 (row 21 gives 15), and negative rows give 0. GenerateEvData
        /// writes a 10 nibble before rows above 5, so row 7 appears as 10, 1.
        /// </summary>
        private byte TwosideScaleIndex(int index)
        {
            int res;
            switch (index)
            {
                case 4:
                case 5:
                    res = 8 + index;
                    break;
                case int n when n < 0 || n > 3:
                    res = index > 5 ? index - 6 : 0;
                    break;
                default:
                    res = 4 + index;
                    break;
            }

            return (byte)res;

        }

        /// <summary>
        /// Returns the column of the given row nearest to a non-negative magnitude. A magnitude
        /// above the level at MaxCounter − 1 clamps to that column. Otherwise the columns are
        /// scanned upward, stopping as soon as the distance grows, which relies on the rows rising.
        /// Ties keep the lower column. For Bit4 row 0, 10 gives distances 10, 8, 5, 1, 2 and
        /// returns 3; 7 gives 7, 5, 2, 2, 5 and returns 2.
        /// </summary>
        private byte GetScaleValue(int data, int index, ScaleTypeConfig scaleTypeConfig)
        {
            //data>=0
            var minTemp = Int32.MaxValue;
            var preTemp = Int32.MaxValue;
            byte res = 0;

            if (data > scaleTypeConfig.ScaleTable[index, scaleTypeConfig.MaxCounter - 1])
                res = (byte)(scaleTypeConfig.MaxCounter - 1);
            else
            {
                for (var i = 0; i < scaleTypeConfig.MaxCounter; i++)
                {
                    var temp = Math.Abs(data - scaleTypeConfig.ScaleTable[index, i]);
                    // Stops once the distances start to grow.
                    if (temp > preTemp)
                        break;
                    if (temp < minTemp)
                    {
                        minTemp = temp;
                        res = (byte)(i);
                    }
                    preTemp = temp;
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the lowest index holding the smallest error. The Bit4 branch scans upward and
        /// keeps only strict improvements; the other branch scans downward and accepts ties. Both
        /// end on the first minimum, so sums {5, 3, 3} give 1 either way. An empty list gives 0.
        /// </summary>
        private int GetMinScaleIndex(IList<double> scaleEE, ScaleTypeConfig scaleTypeConfig)
        {
            double min = Double.MaxValue;
            var index = 0;
            if (scaleTypeConfig.ScaleType == ScaleType.Bit4)
            {
                for (var i = 0; i < scaleEE.Count; i++)
                {
                    if (scaleEE[i] >= min) continue;
                    index = i;
                    min = scaleEE[i];
                }
            }
            else
            {
                for (var i = scaleEE.Count - 1; i >= 0; i--)
                {
                    if (!(scaleEE[i] <= min)) continue;
                    index = i;
                    min = scaleEE[i];
                }
            }

            return index;
        }

        /// <summary>
        /// Picks the first bucket whose value is at least SampleRate, falling back to K17 above
        /// 17000, and reads the factor's threshold. For example, 16000 selects K15, which gives 42
        /// with Fixed_2844bps_AC. A factor missing from the bucket throws KeyNotFoundException.
        /// </summary>
        private int GetSingleSide(VoiceEncodingFactor factor)
        {
            return SingleSideLimit[
                Enum.GetValues(typeof(SampleRateType))
                    .Cast<SampleRateType>()
                    .Where(type => SampleRate <= (int) type)
                    .DefaultIfEmpty(SampleRateType.K17)
                    .First()]
                   [factor];
        }
        #endregion

        #region OTP

        /// <summary>
        /// Builds the QIO nibble sequence from the two Syncs signals. Each signal is padded to even
        /// length, doubled and smoothed at steps of exactly 2. It is then turned into a marker
        /// sequence in which 0x0 starts a signalOne part, 1 &lt;&lt; key starts a signalZero part,
        /// and 0xF means no change. The two sequences are combined by OR into one nibble per
        /// position, and every access recomputes everything.
        /// </summary>
        protected List<byte> GetQioVoiceEncode
        {
            get
            {
                // Indexed by signal key, 0 or 1.
                var syncDatas = new List<byte>[2];
                var pioDatas = new List<byte>[2];
                for(var i = 0; i < 2; i ++)
                {
                    syncDatas[i] = new List<byte>();
                    pioDatas[i] = new List<byte>();
                }

                
                // The two signals are processed in parallel, and each iteration writes only its
                // own slots of syncDatas and pioDatas.
                Parallel.For(0, 2, signalKey =>
                {
                    //SyncCode
                    var signal = Syncs.ContainsKey(signalKey) ? new byte[Syncs[signalKey].Count] : new byte[Syncs[0].Count];
                    // A missing key produces an all-zero signal of signal 0's length, which keeps
                    // both sequences the same length for the OR merge.
                    if (Syncs.ContainsKey(signalKey))
                        Syncs[signalKey].CopyTo(signal);
                    syncDatas[signalKey] = new List<byte>(signal);

                    // An odd length is padded by repeating the last value.
                    if (syncDatas[signalKey].Count % 2 != 0)
                        syncDatas[signalKey].Add(syncDatas[signalKey][syncDatas[signalKey].Count - 1]);
                    // Values are doubled with byte arithmetic; the steps below treat 0 and 200 as
                    // the extremes.
                    Parallel.For(0, syncDatas[signalKey].Count, j => { syncDatas[signalKey][j] = (byte)(syncDatas[signalKey][j] * 2); });

                    //修正QIO Sync Code [0x48,0x48] -> [0x51,0x42]
                    var count = 1;
                    // pre is the current plateau's value, count its length and tempCodePos its
                    // start index.
                    var pre = syncDatas[signalKey][0];
                    var tempCodePos = 0;

                    // Walks from index 1, comparing each value with the current plateau's value.
                    for (var i = 1; i < syncDatas[signalKey].Count; i++)
                    {
                        var next = syncDatas[signalKey][i];
                        // Equal values only lengthen the plateau.
                        if (pre == next)//IF连续重复
                        {
                            count++;
                            continue;
                        }

                        // Looks past the new plateau starting at i for the first different value.
                        // The flag becomes true when that value reverses the step: a rise followed
                        // by a fall, or a fall followed by a rise. If the plateau runs to the end,
                        // the flag stays false.
                        var continuesSameDirection = false;
                        for (var j = i + 1; j < syncDatas[signalKey].Count; j++)
                        {
                            if (syncDatas[signalKey][j] != next)
                            {
                                // continuesSameDirection marks a step that carries on in the same direction after
                                // the new plateau; otherwise the step is treated as a turn. Only
                                // steps of exactly 2 are smoothed below.
                                continuesSameDirection = (pre < next && syncDatas[signalKey][j] <= next) || (pre > next && syncDatas[signalKey][j] > next);
                                break;
                            }
                        }

                        // A step without reversal, or a plateau that reaches the end.
                        if (!continuesSameDirection)//连续重复区间后面不连续
                        {
                            // Stays 0 when no smoothing applies.
                            byte val = 0;
                            if (count > 1)
                            {
                                // Only steps of exactly 2 are smoothed, with the midpoint
                                // replacing the second half of the previous plateau. For example,
                                // 10, 10, 10, 10 followed by 12 becomes 10, 10, 11, 11, 12.
                                if ((pre - next) * (pre - next) == 4)//sqr = 2
                                {
                                    val = (byte)((pre + next) / 2);
                                    // Midpoints next to the extremes snap to them: 1 becomes 0 and
                                    // 199 becomes 200.
                                    if (val == 1)
                                        val--;//-1
                                    else if (val== 199)
                                        val++;//+1
                                    
                                    // Runs from tempCodePos + count/2 up to i − 1; a plateau of 5
                                    // keeps two values and replaces three.
                                    for (var j = tempCodePos + count/2; j < i; j++)
                                    {
                                        syncDatas[signalKey][j] = val; //保证pre!=next
                                    }
                                }
                            }
                            else
                            {
                                // A previous value that stood alone, followed by a step of 2: the
                                // length of the new plateau decides how much of it takes the
                                // midpoint.
                                if ((pre - next) * (pre - next) == 4)//sqr = 2
                                {
                                    // Length of the new plateau starting at i.
                                    var curSyncCount = 1;
                                    for (var j = i + 1; j < syncDatas[signalKey].Count; j++)
                                    {
                                        if (syncDatas[signalKey][j] != next)
                                            break;
                                        curSyncCount++;
                                    }

                                    // With a plateau of 1, val stays 0 and nothing below uses it.
                                    if (curSyncCount >= 2)
                                    {
                                        val = (byte)((pre + next) / 2);
                                        if (val == 1)
                                            val--;//0/1
                                        else if (val == 199)
                                            val++;//200/199
                                    }
                                    
                                    // A longer plateau has its first third replaced. For example,
                                    // 20 followed by six 22s turns the first two 22s into 21, and
                                    // i skips past them. A plateau of exactly 2 replaces its first
                                    // value, and a plateau of 1 is left unchanged.
                                    if (curSyncCount > 2)
                                    {
                                        for (var j = i; j < (i + (curSyncCount / 3)); j++)
                                        {
                                            syncDatas[signalKey][j] = val;
                                        }
                                        // Skips the replaced positions.
                                        i += (curSyncCount / 3);
                                    }
                                    else if (curSyncCount == 2)
                                    {
                                        // Replaces the first of the two values and skips it.
                                        syncDatas[signalKey][i] = val;
                                        i++;
                                    }
                                }
                            }
                        }
                        else//single
                        {
                            // Reversal after a step of 2: the whole new plateau takes the
                            // midpoint, and i jumps to the value that ends it. For example, 30,
                            // 32, 32, 30 becomes 30, 31, 31, 30.
                            if ((pre - next) * (pre - next) == 4)//sqr = 2
                            {
                                var curSyncCount = 1;
                                for (var j = i + 1; j < syncDatas[signalKey].Count; j++)
                                {
                                    if (syncDatas[signalKey][j] != next)
                                        break;
                                    curSyncCount++;
                                }
                                byte val = (byte)((pre + next) / 2);
                                if (val == 1)
                                    val--;//0/1
                                else if (val == 199)
                                    val++;//200/199
                                for (var j = i; j < (i + curSyncCount); j++)
                                {
                                    syncDatas[signalKey][j] = val;
                                }
                                // i lands on the differing value found by the look-ahead. That
                                // value exists because a reversal was detected, so the read below
                                // stays in range.
                                i += curSyncCount;
                            }
                        }

                        // The next plateau starts at i, which may have moved past smoothed values;
                        // the loop's increment then compares the following value with it.
                        pre = syncDatas[signalKey][i];
                        count = 1;
                        tempCodePos = i;
                    }
                    // The pulse loop covers positions up to syncRem + 1. The three 0xF values
                    // added next let it read one position further ahead without leaving the list.
                    var syncRem = syncDatas[signalKey].Count - 2;//the length of sync in case of last 2 data are 15. 
                    for (var i = 0; i < 3; i++)
                        syncDatas[signalKey].Add(0xF);
                    
                    //OTP format checken!! 
                    pioDatas[signalKey] = new List<byte> { 0xF };
                    // Next position without a written marker. pioDatas begins with one 0xF, so its
                    // count tracks that position.
                    var start = 1;
                    // Pulse period in positions, taken from the signal's Rate, or from signal 0's
                    // Rate when the key is missing.
                    int delay = (Syncs.ContainsKey(signalKey) ? Syncs[signalKey].Rate : Syncs[0].Rate);
                    // Scans for the end of each plateau and emits markers from start up to that
                    // point.
                    for(var i = 3;i < syncRem + 2; i++)
                    {
                        // Fires at the last position of each plateau, or at syncRem + 1 for the
                        // final stretch.
                        if(syncDatas[signalKey][i] != syncDatas[signalKey][i+1] || i == (syncRem + 1))
                        {
                            // Splits the period by value/200. With delay 8, value 50 gives
                            // signalOne 2 and signalZero 6; value 200 gives 8 and 0, and value 0
                            // gives 0 and 8.
                            var signalOne = delay * syncDatas[signalKey][i] / 200;
                            var signalZero = delay - signalOne;
                            // Covers values above 200, where signalOne would exceed delay.
                            if (signalZero <= 0) signalZero = 0;
                            var stopPulseEarly = false;
                            int posSi;
                            // Constant level: only the stretch's first position gets a marker, 0x0
                            // for a full signalOne or 1 << key for a full signalZero, and the rest
                            // are 0xF.
                            if (signalOne == 0 || signalZero == 0)//1 0
                            {
                                for (var j = start; j < (i+1);j++)
                                {
                                    pioDatas[signalKey].Add((byte)( j == start ? signalOne == 0 ? 0x1 << signalKey:0x0 : 0xF));
                                }

                                // The constant stretch ends after position i.
                                posSi = i+1;
                            }
                            else//0.25
                            {
                                // Repeats signalOne and then signalZero parts across the plateau;
                                // a period may run past i into the next plateau.
                                posSi = start;
                                while (posSi < (i + 1))//(start, i)
                                {
                                    

                                
                                    // Without this, both inner loops would be blocked by their
                                    // syncRem + 1 bound and posSi would never advance.
                                    if (posSi == syncRem + 1 && posSi == i)
                                    {
                                        pioDatas[signalKey].Add(0xf);
                                        posSi++;
                                    }


                                    // signalOne positions: 0x0 first, then 0xF.
                                    for (var j = 0; posSi < syncRem + 1 && j < signalOne; j++, posSi++)
                                    {
                                        var val = (byte)(j == 0 ? 0x0 : 0xF);
                                        // Once past the plateau, the period is cut short when the
                                        // upcoming value differs from the value after the plateau
                                        // and is 0 or 200. The marker at posSi is still written,
                                        // and then the pulse stops.
                                        if (posSi >= (i + 1))
                                        {
                                            if (syncDatas[signalKey][i + 1] != syncDatas[signalKey][posSi + 1])
                                            {
                                                
                                                  if (syncDatas[signalKey][posSi + 1] == 0 || syncDatas[signalKey][posSi + 1] == 200)
                                                    stopPulseEarly = true;
                                            }
                                            pioDatas[signalKey].Add(val);
                                            if (stopPulseEarly)
                                            {
                                                posSi++;
                                                break;
                                            }
                                        }
                                        else
                                            pioDatas[signalKey].Add(val);
                                    }

                                    // An early stop ends this plateau's pulses; scanning resumes
                                    // from posSi.
                                    if (stopPulseEarly)
                                        break;

                                    // signalZero positions: 1 << key first, then 0xF.
                                    for (var j = 0; posSi < syncRem + 1 && j < signalZero; j++, posSi++)
                                    {
                                        // 1 << key puts signal 0's marker in bit 0 and signal 1's
                                        // in bit 1, so the merge below can OR the two without
                                        // overlap.
                                        var val = (byte)(j == 0 ? 0x1 << signalKey : 0xF);
                                        if (posSi >= (i + 1))
                                        {
                                            if (syncDatas[signalKey][i + 1] != syncDatas[signalKey][posSi + 1])
                                            {

                                                if (syncDatas[signalKey][posSi + 1] == 0 || syncDatas[signalKey][posSi + 1] == 200)
                                                    stopPulseEarly = true;
                                            }
                                            pioDatas[signalKey].Add(val);
                                            if (stopPulseEarly)
                                            {
                                                posSi++;
                                                break;
                                            }
                                        }
                                        else
                                            pioDatas[signalKey].Add(val);
                                    }
                                }
                            }
                            
                            // Resumes at the first position not yet covered. i is set one lower
                            // because the for loop increments it.
                            start = posSi;
                            i = start - 1;
                        }
                    }

                    while (pioDatas[signalKey].Count < syncDatas[signalKey].Count) pioDatas[signalKey].Add(0xF);
                });

                // Position 0 of the combined sequence is 0xF.
                var datas = new List<byte> { 0xF };
                
                // Holds each signal's latest marker that is not 0xF. A held 0xF makes the OR
                // result 0xF.
                var syncPioItem = new byte [] { pioDatas[0][1], pioDatas[1][1]};
               
                datas.Add(syncPioItem.Aggregate((byte)0, (current, preSyn) => (byte)(current | preSyn)));
                // Stops five short of syncDatas[0].Count; the padding below fills the rest with
                // 0xF.
                for (var i = 2; i < syncDatas[0].Count - 5; i++)
                {
                    byte val;
                    // Positions where neither signal changes stay 0xF. Otherwise the changed
                    // signal's held marker is updated and both are ORed; held 0x0 and 0x2, for
                    // example, give 0x2.
                    if (pioDatas[0][i] == 0xF && pioDatas[1][i] == 0xF)
                        val = 0xF;
                    else
                    {
                        for (var j = 0; j < syncPioItem.Length; j ++)
                        {
                            if (pioDatas[j][i] != 0xF) syncPioItem[j] = pioDatas[j][i];
                        }

                        val = syncPioItem.Aggregate((byte)0, (current, preSyn) => (byte)(current | preSyn));
                    }
                    
                    datas.Add(val);
                }

                // Pads to the padded signal length, which is syncDatas[0].Count minus its three
                // trailing 0xF, giving one nibble per signal position.
                while (datas.Count < syncDatas[0].Count - 3)
                    datas.Add(0xF);
                
                // GenerateEvData reads this list by global sample index.
                return datas;
            }
        }

        #endregion
    }
}
