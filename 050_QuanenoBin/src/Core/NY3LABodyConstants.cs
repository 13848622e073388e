/*
 * Looks up the playback frequency in a fixed table, indexed by the low five bits of byte 8470.
 */
namespace Quaneno.Bin.Core
{
	internal class NY3LABodyConstants : INY3BodyConstants
	{
		public double CalculateFrequency(byte[] data)
		{
			// For example, 0x26 masks to 6, giving 10000.
			return PLAY_BACK_SPEED_COLLECTION[data[8470] & 0x1F];
		}

		readonly int[] PLAY_BACK_SPEED_COLLECTION = new int[]
		{
			20000,
			17100,
			15000,
			13300,
			12000,
			10900,
			10000,
			9200,
			8600,
			8000,
			7500,
			7100,
			6700,
			6300,
			6000,
			5700,
			5500,
			5200,
			5000,
			4800,
			4600,
			4400,
			4300,
			4100,
			4000,
			3900,
			3800,
		};
	}
}
