/*
 * Lookups go through two levels. BitRateCollection picks a per-algorithm table by
 * VoiceEncodingAlgorithm, and that table's GetBitRateValue turns a VoiceEncodingFactor into an int
 * rate. When the factor has no entry, the table's DefaultValue is returned instead. Several
 * algorithms share one table instance, so editing a shared table changes every algorithm that
 * points to it.
 */
using System.Collections.Generic;

using Quaneno.Core;

namespace Quaneno.Audio.Encode.NX1
{
	internal class BitRateCollection : Dictionary<VoiceEncodingAlgorithm, AbstractBitRateCollection>
	{
		internal BitRateCollection() : base()
		{
			this[VoiceEncodingAlgorithm.Subband        ] = new SubbandBitRateCollection      ();
			// This reads the Subband entry set just above, so that line must run first or the
			// indexer throws KeyNotFoundException.
			this[VoiceEncodingAlgorithm.SubbandHighband] = this[VoiceEncodingAlgorithm.Subband];
			// The subband rules (Util.Rule) read the NX1 subband rates under VEA_Subband8.
			this[VoiceEncodingAlgorithm.VEA_Subband8] = this[VoiceEncodingAlgorithm.Subband];
			this[VoiceEncodingAlgorithm.ADPCM4         ] = new ADPCM4BitRateCollection       ();
			this[VoiceEncodingAlgorithm.ADPCM5         ] = new ADPCM5BitRateCollection       ();
			this[VoiceEncodingAlgorithm.CELP           ] = new CELPBitRateCollection         ();	
			// The LineOut keys reference the same table objects as ADPCM4 and ADPCM5, so they
			// always report identical rates.
			this[VoiceEncodingAlgorithm.ADPCM4LineOut  ] = this[VoiceEncodingAlgorithm.ADPCM4];
			this[VoiceEncodingAlgorithm.ADPCM5LineOut  ] = this[VoiceEncodingAlgorithm.ADPCM5];
		}
	}

	internal class SubbandBitRateCollection : AbstractBitRateCollection
	{
		internal SubbandBitRateCollection() : base()
		{
			// The factors here are not contiguous: FACTOR_24 to FACTOR_26 come before FACTOR_1 to
			// FACTOR_12, then FACTOR_18 to FACTOR_21 follow. Factors such as FACTOR_13 to
			// FACTOR_17 fall back to DefaultValue.
			this[VoiceEncodingFactor.FACTOR_24] = 4500;
			this[VoiceEncodingFactor.FACTOR_25] = 5500;
			this[VoiceEncodingFactor.FACTOR_26] = 6500;
			this[VoiceEncodingFactor.FACTOR_1 ] = 7200;
			this[VoiceEncodingFactor.FACTOR_2 ] = 8000;
			this[VoiceEncodingFactor.FACTOR_3 ] = 8800;
			this[VoiceEncodingFactor.FACTOR_4 ] = 9600;
			this[VoiceEncodingFactor.FACTOR_5 ] = 10400;
			this[VoiceEncodingFactor.FACTOR_6 ] = 11200;
			this[VoiceEncodingFactor.FACTOR_7 ] = 12000;
			this[VoiceEncodingFactor.FACTOR_8 ] = 12800;
			this[VoiceEncodingFactor.FACTOR_9 ] = 13600;
			this[VoiceEncodingFactor.FACTOR_10] = 14400;
			this[VoiceEncodingFactor.FACTOR_11] = 15200;
			this[VoiceEncodingFactor.FACTOR_12] = 16000;
			this[VoiceEncodingFactor.FACTOR_18] = 20000;
			this[VoiceEncodingFactor.FACTOR_19] = 24000;
			this[VoiceEncodingFactor.FACTOR_20] = 28000;
			this[VoiceEncodingFactor.FACTOR_21] = 32000;
		}

		/// <summary>
		/// This resolves to the FACTOR_10 entry, 14400, so an absent factor such as FACTOR_13
		/// returns 14400.
		/// </summary>
		protected internal override int DefaultValue => this[VoiceEncodingFactor.FACTOR_10];
	}

	internal class ADPCM4BitRateCollection : AbstractBitRateCollection
	{
		internal ADPCM4BitRateCollection() : base()
		{
			this[VoiceEncodingFactor.FACTOR_1 ] = 4063;
			this[VoiceEncodingFactor.FACTOR_2 ] = 4071;
			this[VoiceEncodingFactor.FACTOR_3 ] = 4083;
			this[VoiceEncodingFactor.FACTOR_4 ] = 4100;
			this[VoiceEncodingFactor.FACTOR_5 ] = 4125;
			this[VoiceEncodingFactor.FACTOR_6 ] = 4170;
			this[VoiceEncodingFactor.FACTOR_7 ] = 4250;
			this[VoiceEncodingFactor.FACTOR_8 ] = 4330;
			this[VoiceEncodingFactor.FACTOR_9 ] = 4500;
			this[VoiceEncodingFactor.FACTOR_10] = 4670;
			this[VoiceEncodingFactor.FACTOR_11] = 4800;
			this[VoiceEncodingFactor.FACTOR_12] = 5000;
		}

		/// <summary>
		/// This resolves to the FACTOR_5 entry, 4125.
		/// </summary>
		protected internal override int DefaultValue => this[VoiceEncodingFactor.FACTOR_5];
	}

	internal class ADPCM5BitRateCollection : AbstractBitRateCollection
	{
		internal ADPCM5BitRateCollection() : base()
		{
			this[VoiceEncodingFactor.FACTOR_1 ] = 5059;
			this[VoiceEncodingFactor.FACTOR_2 ] = 5071;
			this[VoiceEncodingFactor.FACTOR_3 ] = 5090;
			this[VoiceEncodingFactor.FACTOR_4 ] = 5110;
			this[VoiceEncodingFactor.FACTOR_5 ] = 5125;
			this[VoiceEncodingFactor.FACTOR_6 ] = 5140;
			this[VoiceEncodingFactor.FACTOR_7 ] = 5170;
			this[VoiceEncodingFactor.FACTOR_8 ] = 5200;
			this[VoiceEncodingFactor.FACTOR_9 ] = 5250;
			this[VoiceEncodingFactor.FACTOR_10] = 5330;
			this[VoiceEncodingFactor.FACTOR_11] = 5500;
			this[VoiceEncodingFactor.FACTOR_12] = 6000;
		}

		/// <summary>
		/// This resolves to the FACTOR_3 entry, 5090.
		/// </summary>
		protected internal override int DefaultValue => this[VoiceEncodingFactor.FACTOR_3];
	}

	internal class CELPBitRateCollection : AbstractBitRateCollection
	{
		/// <summary>
		/// No entries are ever added, so GetBitRateValue returns 4800 for every factor.
		/// </summary>
		protected internal override int DefaultValue => 4800;
	}

	internal abstract class AbstractBitRateCollection : Dictionary<VoiceEncodingFactor, int>
	{
		/// <summary>
		/// Subclasses that index their own table here do so at call time, so removing the
		/// referenced entry makes every fallback lookup throw.
		/// </summary>
		protected internal abstract int DefaultValue { get; }

		/// <summary>
		/// For example, ADPCM4 with FACTOR_9 returns 4500, and ADPCM4 with FACTOR_20, which is
		/// absent, returns DefaultValue 4125.
		/// </summary>
		protected internal int GetBitRateValue(VoiceEncodingFactor factor)
		{
			if (!ContainsKey(factor))
			{
				return DefaultValue;
			}

			return this[factor];
		}
	}
}
