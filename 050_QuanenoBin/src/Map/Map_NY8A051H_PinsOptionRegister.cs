/*
 * Reuses the 051F map but swaps in PB0 and PB1 registers that place the comparator input option at
 * address 12, offsets 5 and 6.
 */
namespace Quaneno.Bin.Map;

using Quaneno.Bin.Core.Options;

internal class Map_NY8A051H_PinsOptionRegister : Map_NY8A051F_PinsOptionRegister
{
	internal Map_NY8A051H_PinsOptionRegister()
	{
		// The small-sink location, address 6 and offset 0, carries over because these classes
		// derive from the 051F pin classes.
		base[PinType.PB0] = new Map_NY8A051H_PB0_OptionRegister();
		base[PinType.PB1] = new Map_NY8A051H_PB1_OptionRegister();
	}

	internal class Map_NY8A051H_PB0_OptionRegister : Map_NY8A051F_PB0_OptionRegister
	{
		protected override int COMPARATOR_INPUT_ADDRESS { get; } = 12;

		protected override int COMPARATOR_INPUT_OFFSET { get; } = 5;
	}

	internal class Map_NY8A051H_PB1_OptionRegister : Map_NY8A051F_PB1_OptionRegister
	{
		protected override int COMPARATOR_INPUT_ADDRESS { get; } = 12;

		protected override int COMPARATOR_INPUT_OFFSET { get; } = 6;
	}
}
