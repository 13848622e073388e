/*
 * Converts between voice encoding factors and the indexes 0 to 12 with two switch tables that
 * mirror each other, so a listed factor survives a round trip. Anything unmatched falls back to
 * index 12 or its factor, Factor_8Khz_16Bit.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Encode.Util
{
	internal class EncodingFactorConverter
	{
		/// <summary>
		/// Index order follows the switch: the 4-bit ADPCM factor is 0, and the 16-bit factors run
		/// from 7 to 12 as their named rate falls, with 44 kHz at 7 and 8 kHz at 12.
		/// </summary>
		public static int GetIndex(Quaneno.Core.VoiceEncodingFactor factor)
		{
			switch (factor)
			{
			case Quaneno.Core.VoiceEncodingFactor.Factor_8Khz_16Bit:
				return 12;
			case Quaneno.Core.VoiceEncodingFactor.Factor_11Khz_16Bit:
				return 11;
			case Quaneno.Core.VoiceEncodingFactor.Factor_16Khz_16Bit:
				return 10;
			case Quaneno.Core.VoiceEncodingFactor.Factor_22Khz_16Bit:
				return 9;
			case Quaneno.Core.VoiceEncodingFactor.Factor_32Khz_16Bit:
				return 8;
			case Quaneno.Core.VoiceEncodingFactor.Factor_44Khz_16Bit:
				return 7;
			case Quaneno.Core.VoiceEncodingFactor.Factor_16Khz_32Bit_ADPCM:
				return 6;
			case Quaneno.Core.VoiceEncodingFactor.Factor_22Khz_32Bit_ADPCM:
				return 5;
			case Quaneno.Core.VoiceEncodingFactor.Factor_32Khz_32Bit_ADPCM:
				return 4;
			case Quaneno.Core.VoiceEncodingFactor.Factor_44Khz_32Bit_ADPCM:
				return 3;
			case Quaneno.Core.VoiceEncodingFactor.Factor_8Khz_3Bit_ADPCM:
				return 2;
			case Quaneno.Core.VoiceEncodingFactor.Factor_16Khz_3Bit_ADPCM:
				return 1;
			case Quaneno.Core.VoiceEncodingFactor.Factor_8Khz_4Bit_ADPCM:
				return 0;
			default:
				return 12;
			}
		}

		/// <summary>
		/// Negative indexes and indexes above 12 share case 12, so GetByIndex(GetIndex(f)) gives
		/// Factor_8Khz_16Bit for any unlisted f.
		/// </summary>
		public static Quaneno.Core.VoiceEncodingFactor GetByIndex(int index)
		{
			switch (index)
			{
			case 0:
				return Quaneno.Core.VoiceEncodingFactor.Factor_8Khz_4Bit_ADPCM;
			case 1:
				return Quaneno.Core.VoiceEncodingFactor.Factor_16Khz_3Bit_ADPCM;
			case 2:
				return Quaneno.Core.VoiceEncodingFactor.Factor_8Khz_3Bit_ADPCM;
			case 3:
				return Quaneno.Core.VoiceEncodingFactor.Factor_44Khz_32Bit_ADPCM;
			case 4:
				return Quaneno.Core.VoiceEncodingFactor.Factor_32Khz_32Bit_ADPCM;
			case 5:
				return Quaneno.Core.VoiceEncodingFactor.Factor_22Khz_32Bit_ADPCM;
			case 6:
				return Quaneno.Core.VoiceEncodingFactor.Factor_16Khz_32Bit_ADPCM;
			case 7:
				return Quaneno.Core.VoiceEncodingFactor.Factor_44Khz_16Bit;
			case 8:
				return Quaneno.Core.VoiceEncodingFactor.Factor_32Khz_16Bit;
			case 9:
				return Quaneno.Core.VoiceEncodingFactor.Factor_22Khz_16Bit;
			case 10:
				return Quaneno.Core.VoiceEncodingFactor.Factor_16Khz_16Bit;
			case 11:
				return Quaneno.Core.VoiceEncodingFactor.Factor_11Khz_16Bit;
			case 12:
			default:
				return Quaneno.Core.VoiceEncodingFactor.Factor_8Khz_16Bit;
			}
		}
	}
}
