/*
 * Fixed tables and limits for the NXP encoders. SubbandBitRate gives the sub-band bit rate per
 * factor. MaxFrameSize gives ADPCM samples per frame for each bit width and factor. Encoder_NXP
 * reads both through the dictionary indexer, so a factor missing from a table throws
 * KeyNotFoundException instead of falling back to a default.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Audio.Encode.NXP
{
    internal static class Constants
    {
        internal const int MaxSubbandSampleRate = 24000;
        internal const int MinSubbandSampleRate = 12000;
        internal const int CelpSampleRate = 8000;
        /// <summary>
        /// Equals the literal 89 in Encode_Celp, the smallest number of zero samples allowed after
        /// the audio before an extra frame is added.
        /// </summary>
        internal const int CelMuteSamples = 89;
        /// <summary>
        /// Each factor maps to the number in its own name. Encode_Subband divides it by 50 frames
        /// and 8 bits, so SourceRate0_32000 gives 80-byte frames and SourceRate0_7200 gives 18-byte
        /// frames.
        /// </summary>
        internal static readonly Dictionary<VoiceEncodingFactor, int> SubbandBitRate = new Dictionary<VoiceEncodingFactor, int>()
    {
      {
        VoiceEncodingFactor.SourceRate0_7200,
        7200
      },
      {
        VoiceEncodingFactor.SourceRate0_8000,
        8000
      },
      {
        VoiceEncodingFactor.SourceRate0_8800,
        8800
      },
      {
        VoiceEncodingFactor.SourceRate0_9600,
        9600
      },
      {
        VoiceEncodingFactor.SourceRate0_10400,
        10400
      },
      {
        VoiceEncodingFactor.SourceRate0_11200,
        11200
      },
      {
        VoiceEncodingFactor.SourceRate0_12000,
        12000
      },
      {
        VoiceEncodingFactor.SourceRate0_12800,
        12800
      },
      {
        VoiceEncodingFactor.SourceRate0_13600,
        13600
      },
      {
        VoiceEncodingFactor.SourceRate0_14400,
        14400
      },
      {
        VoiceEncodingFactor.SourceRate0_15200,
        15200
      },
      {
        VoiceEncodingFactor.SourceRate0_16000,
        16000
      },
      {
        VoiceEncodingFactor.SourceRate0_20000,
        20000
      },
      {
        VoiceEncodingFactor.SourceRate0_24000,
        24000
      },
      {
        VoiceEncodingFactor.SourceRate0_28000,
        28000
      },
      {
        VoiceEncodingFactor.SourceRate0_32000,
        32000
      }
    };
        /// <summary>
        /// Samples per ADPCM frame, which shrink as the factor rises, listed only for the twelve
        /// factors up to SourceRate0_16000. Encode_VNX turns an entry into bytes per frame as bits
        /// times samples over 8, plus 1. At SourceRate0_7200, Bit4 gives 4*128/8+1 = 65 and Bit5
        /// gives 5*136/8+1 = 86. At SourceRate0_16000 both use 8 samples, giving 5 and 6 bytes.
        /// </summary>
        internal static readonly Dictionary<SmapleBitType, Dictionary<VoiceEncodingFactor, int>> MaxFrameSize = new Dictionary<SmapleBitType, Dictionary<VoiceEncodingFactor, int>>()
    {
      {
        SmapleBitType.Bit4,
        new Dictionary<VoiceEncodingFactor, int>()
        {
          {
            VoiceEncodingFactor.SourceRate0_7200,
            128
          },
          {
            VoiceEncodingFactor.SourceRate0_8000,
            112
          },
          {
            VoiceEncodingFactor.SourceRate0_8800,
            96
          },
          {
            VoiceEncodingFactor.SourceRate0_9600,
            80
          },
          {
            VoiceEncodingFactor.SourceRate0_10400,
            64
          },
          {
            VoiceEncodingFactor.SourceRate0_11200,
            48
          },
          {
            VoiceEncodingFactor.SourceRate0_12000,
            32
          },
          {
            VoiceEncodingFactor.SourceRate0_12800,
            24
          },
          {
            VoiceEncodingFactor.SourceRate0_13600,
            16
          },
          {
            VoiceEncodingFactor.SourceRate0_14400,
            12
          },
          {
            VoiceEncodingFactor.SourceRate0_15200,
            10
          },
          {
            VoiceEncodingFactor.SourceRate0_16000,
            8
          }
        }
      },
      {
        SmapleBitType.Bit5,
        new Dictionary<VoiceEncodingFactor, int>()
        {
          {
            VoiceEncodingFactor.SourceRate0_7200,
            136
          },
          {
            VoiceEncodingFactor.SourceRate0_8000,
            112
          },
          {
            VoiceEncodingFactor.SourceRate0_8800,
            88
          },
          {
            VoiceEncodingFactor.SourceRate0_9600,
            72
          },
          {
            VoiceEncodingFactor.SourceRate0_10400,
            64
          },
          {
            VoiceEncodingFactor.SourceRate0_11200,
            56
          },
          {
            VoiceEncodingFactor.SourceRate0_12000,
            48
          },
          {
            VoiceEncodingFactor.SourceRate0_12800,
            40
          },
          {
            VoiceEncodingFactor.SourceRate0_13600,
            32
          },
          {
            VoiceEncodingFactor.SourceRate0_14400,
            24
          },
          {
            VoiceEncodingFactor.SourceRate0_15200,
            16
          },
          {
            VoiceEncodingFactor.SourceRate0_16000,
            8
          }
        }
      }
    };
    }
}
