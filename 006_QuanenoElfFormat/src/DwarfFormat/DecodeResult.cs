/*
 * Pairs a decoded integer value with the byte length it occupied.
 */
namespace Quaneno.ElfFormat.DwarfFormat
{
	internal class DecodeResult
	{
		internal DecodeResult(int value, int length)
		{
			Value = value;
			Length = length;
		}

		internal int Length { get; set; }

		internal int Value { get; set; }
	}
}
