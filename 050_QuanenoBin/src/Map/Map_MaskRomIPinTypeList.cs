/*
 * Builds a fixed table from each mask ROM id to the ordered port pins it exposes, filled once in
 * the constructor through the Dictionary indexer; pins come in groups of four per port letter,
 * bits 0 to 3.
 */
namespace Quaneno.Bin.Map
{
	using Quaneno.Bin.Core.Options;
	using Quaneno.Core;
	using System.Collections.Generic;

	internal class Map_MaskRomIPinTypeList : Dictionary<MaskRomId, PinType[]>
	{
		internal Map_MaskRomIPinTypeList()
		{
			this[MaskRomId.NY1A051] = new[]
			{
				PinType.PA0,
				PinType.PE0,
				PinType.PE1,
				PinType.PE2,
			};
			this[MaskRomId.NY1A051B] = new[]
			{
				PinType.PA0,
				PinType.PA1,
				PinType.PA2,
				PinType.PA3,
				PinType.PE0,
				PinType.PE1,
				PinType.PE2,
				PinType.PE3,
			};
			this[MaskRomId.NY2A051BLQ] = new[]
			{
				PinType.PA0,
				PinType.PA1,
				PinType.PA2,
				PinType.PA3,
				PinType.PB0,
				PinType.PB1,
				PinType.PB2,
				PinType.PB3,
				PinType.PE0,
				PinType.PE1,
				PinType.PE2,
				PinType.PE3,
				PinType.PF0,
				PinType.PF1,
				PinType.PF2,
				PinType.PF3,
			};
			this[MaskRomId.LQ101] = new[]
			{
				PinType.PA0,
				PinType.PA1,
				PinType.PA2,
				PinType.PA3,
				PinType.PB0,
				PinType.PB1,
				PinType.PB2,
				PinType.PB3,
				PinType.PC0,
				PinType.PC1,
				PinType.PC2,
				PinType.PC3,
				PinType.PD0,
				PinType.PD1,
				PinType.PD2,
				PinType.PD3,
				PinType.PE0,
				PinType.PE1,
				PinType.PE2,
				PinType.PE3,
				PinType.PF0,
				PinType.PF1,
				PinType.PF2,
				PinType.PF3,
			};
			// NYPACK2T reuses the very array stored for NY1A051B, so that entry must be set first,
			// and any change to the array shows under both keys.
			this[MaskRomId.NYPACK2T] = this[MaskRomId.NY1A051B];
		}
	}
}
