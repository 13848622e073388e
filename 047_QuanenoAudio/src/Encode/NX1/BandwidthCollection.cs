/*
 * Maps each VoiceEncodingBandwidth member to the integer its name carries, filled once in the
 * constructor. GetBandwidthValue returns 0 for any member without an entry instead of throwing.
 */
using System.Collections.Generic;

using Quaneno.Core;

namespace Quaneno.Audio.Encode.NX1
{
	internal class BandwidthCollection : Dictionary<VoiceEncodingBandwidth, int>
	{
		internal BandwidthCollection() : base()
		{
			// Keys and values are paired by hand, so a new enum member has no entry until a line
			// is added here.
			this[VoiceEncodingBandwidth.BW_4000 ] = 4000;
			this[VoiceEncodingBandwidth.BW_4400 ] = 4400;
			this[VoiceEncodingBandwidth.BW_4800 ] = 4800;
			this[VoiceEncodingBandwidth.BW_5200 ] = 5200;
			this[VoiceEncodingBandwidth.BW_5600 ] = 5600;
			this[VoiceEncodingBandwidth.BW_6000 ] = 6000;
			this[VoiceEncodingBandwidth.BW_6400 ] = 6400;
			this[VoiceEncodingBandwidth.BW_6800 ] = 6800;
			this[VoiceEncodingBandwidth.BW_7200 ] = 7200;
			this[VoiceEncodingBandwidth.BW_7600 ] = 7600;
			this[VoiceEncodingBandwidth.BW_8000 ] = 8000;
			this[VoiceEncodingBandwidth.BW_10000] = 10000;
			this[VoiceEncodingBandwidth.BW_12000] = 12000;
			this[VoiceEncodingBandwidth.BW_14000] = 14000;
			this[VoiceEncodingBandwidth.BW_16000] = 16000;
		}

		protected internal int GetBandwidthValue(VoiceEncodingBandwidth bandwidth)
		{
			// A missing key yields 0 rather than a KeyNotFoundException, so callers must treat 0
			// as "not listed".
			if (!ContainsKey(bandwidth))
			{
				return 0;
			}

			return this[bandwidth];
		}
	}
}
