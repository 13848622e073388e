/*
 * Reads bytes 8705 and 8706 as four packed-decimal digits over 100: 0x12, 0x34 gives 12.34,
 * rounded to four places, then 12340.
 */
using System;

namespace Quaneno.Bin.Core
{
	internal class NY3ACBodyConstants : INY3BodyConstants
	{
		public double CalculateFrequency(byte[] data)
		{
			var internalRate = ((double)((data[8706] & 0x0f) * 100) + (double)(((data[8706] & 0xf0) >> 4) * 1000) + (data[8705] & 0x0f) * 10000 + ((data[8705] & 0xf0) >> 4) * 100000) / 10000;
			return Math.Round(internalRate, 4, MidpointRounding.AwayFromZero) * 1000;
		}
	}
}
