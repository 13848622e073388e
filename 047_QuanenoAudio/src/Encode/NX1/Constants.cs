/*
 * Holds fixed NX1 encoding limits: a Qio cap, the CELP sample rate, a CELP mute-sample count, and
 * the MaxFrameSize table. MaxFrameSize is keyed by sample bit type (Bit4 or Bit5) and then by
 * VoiceEncodingFactor. Unlike the bitrate tables, it has no fallback value.
 */
using System.Collections.Generic;

using Quaneno.Core;

namespace Quaneno.Audio.Encode.NX1
{
	internal static class Constants
	{
		internal const int MaxQio = 32;

		internal const int CelpSampleRate = 8000;
		internal const int CelMuteSamples = 89;

		/// <summary>
		/// Only FACTOR_1 to FACTOR_12 are listed under each bit type, and sizes fall as the factor
		/// number rises. For example, Bit4 goes from 128 down to 8 and Bit5 from 136 down to 8, and
		/// both give 64 at FACTOR_5. Indexing any other factor or bit type throws
		/// KeyNotFoundException. The inner dictionaries are shared static instances, so any
		/// mutation affects every caller.
		/// </summary>
		internal static readonly Dictionary<SampleBitType, Dictionary<VoiceEncodingFactor, int>> MaxFrameSize = new Dictionary<SampleBitType, Dictionary<VoiceEncodingFactor, int>>()
		{
			{
				SampleBitType.Bit4, new Dictionary<VoiceEncodingFactor, int>()
				{
					{ VoiceEncodingFactor.FACTOR_1 , 128 },
					{ VoiceEncodingFactor.FACTOR_2 , 112 },
					{ VoiceEncodingFactor.FACTOR_3 , 96 },
					{ VoiceEncodingFactor.FACTOR_4 , 80 },
					{ VoiceEncodingFactor.FACTOR_5 , 64 },
					{ VoiceEncodingFactor.FACTOR_6 , 48 },
					{ VoiceEncodingFactor.FACTOR_7 , 32 },
					{ VoiceEncodingFactor.FACTOR_8 , 24 },
					{ VoiceEncodingFactor.FACTOR_9 , 16 },
					{ VoiceEncodingFactor.FACTOR_10, 12 },
					{ VoiceEncodingFactor.FACTOR_11, 10 },
					{ VoiceEncodingFactor.FACTOR_12, 8  }
				}
			},
			{
				SampleBitType.Bit5, new Dictionary<VoiceEncodingFactor, int>()
				{
					{ VoiceEncodingFactor.FACTOR_1 , 136 },
					{ VoiceEncodingFactor.FACTOR_2 , 112 },
					{ VoiceEncodingFactor.FACTOR_3 , 88 },
					{ VoiceEncodingFactor.FACTOR_4 , 72 },
					{ VoiceEncodingFactor.FACTOR_5 , 64 },
					{ VoiceEncodingFactor.FACTOR_6 , 56 },
					{ VoiceEncodingFactor.FACTOR_7 , 48 },
					{ VoiceEncodingFactor.FACTOR_8 , 40 },
					{ VoiceEncodingFactor.FACTOR_9 , 32 },
					{ VoiceEncodingFactor.FACTOR_10, 24 },
					{ VoiceEncodingFactor.FACTOR_11, 16 },
					{ VoiceEncodingFactor.FACTOR_12, 8  }
				}
			}
		};
	}
}
