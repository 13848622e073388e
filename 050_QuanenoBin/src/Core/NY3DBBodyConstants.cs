/*
 * Returns 9216000 unless bytes 542 and 543 are exactly 0x76 and 0x80; then their decimal digits
 * 7680 become 0.768, multiplied by 10,000,000.
 */
using System;

namespace Quaneno.Bin.Core
{
	internal class NY3DBBodyConstants : INY3BodyConstants
	{
		public double CalculateFrequency(byte[] data)
		{
			if (data[542] == 0x76 && data[543] == 0x80)
			{
				var internalRate = ((double)(data[543] & 0x0F) + (double)(((data[543] & 0xF0) >> 4) * 10) + (data[542] & 0x0f) * 100 + ((data[542] & 0xf0) >> 4) * 1000) / 10000;
				return Math.Round(internalRate, 4, MidpointRounding.AwayFromZero) * 10000000;
			}
			return 9216000;
		}
	}
}
