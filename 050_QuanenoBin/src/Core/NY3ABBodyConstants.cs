/*
 * Turns the two packed-decimal bytes at 8705 and 8706 into a frequency: digits 0x12, 0x34 read
 * 12.34, returned as 12340.
 */
using System;

namespace Quaneno.Bin.Core
{
	internal class NY3ABBodyConstants : INY3BodyConstants
	{
		public double CalculateFrequency(byte[] data)
		{
			var internalRate = ((double)((data[8706] & 0x0f) * 10) + (double)(((data[8706] & 0xf0) >> 4) * 100) + (data[8705] & 0x0f) * 1000 + ((data[8705] & 0xf0) >> 4) * 10000) / 1000;
			return Math.Round(internalRate, 4, MidpointRounding.AwayFromZero) * 1000;
		}
	}
}
