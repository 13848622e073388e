/*
 * Pairs a plain chip-family record with the wire form used in the 'chipfamily' console line;
 * because the only field is an enum, GetData and GetBase64Data just copy it across.
 */
using Quaneno.Core;

namespace Quaneno.Tools.SPI_Encoder
{
	public class SpiEncoderChipFamilyBase64Data
	{
		public ChipFamily ChipFamily { get; set; }

		public SpiEncoderChipFamilyData GetData()
		{
			return new SpiEncoderChipFamilyData
			{
				ChipFamily = this.ChipFamily,
			};
		}
	}

	public class SpiEncoderChipFamilyData
	{
		public ChipFamily ChipFamily { get; set; }

		public SpiEncoderChipFamilyBase64Data GetBase64Data()
		{
			return new SpiEncoderChipFamilyBase64Data
			{
				ChipFamily = this.ChipFamily,
			};
		}
	}
}
