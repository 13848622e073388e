/*
 * Gives this part its own register for each of the six port B pins, PB0 through PB5. Each register
 * derives from the matching generic pin register and changes only where the small-sink option
 * sits. All six use address 6 and leave the offset at the int default of 0.
 */
namespace Quaneno.Bin.Map;

using Quaneno.Bin.Core.Options;

internal class Map_NY8A051F_PinsOptionRegister : Map_NY8_PinsOptionRegister
{
	internal Map_NY8A051F_PinsOptionRegister()
	{
		// These run after the base constructor, so they replace its entries for PB0–PB5 and leave
		// every other pin as the base map set it.
		base[PinType.PB0] = new Map_NY8A051F_PB0_OptionRegister();
		base[PinType.PB1] = new Map_NY8A051F_PB1_OptionRegister();
		base[PinType.PB2] = new Map_NY8A051F_PB2_OptionRegister();
		base[PinType.PB3] = new Map_NY8A051F_PB3_OptionRegister();
		base[PinType.PB4] = new Map_NY8A051F_PB4_OptionRegister();
		base[PinType.PB5] = new Map_NY8A051F_PB5_OptionRegister();
	}

	internal class Map_NY8A051F_PB0_OptionRegister : Map_NY8_PB0_OptionRegister
	{
		/// <summary>
		/// The same address is used on all six pins, so the small-sink option of every port B pin
		/// points at one location.
		/// </summary>
		protected override int SMALL_SINK_ADDRESS { get; } = 6;

		/// <summary>
		/// This has no initializer, so the getter returns 0. For example, PB0 resolves to address
		/// 6, offset 0, and so does PB5.
		/// </summary>
		protected override int SMALL_SINK_OFFSET { get; }
	}

	internal class Map_NY8A051F_PB1_OptionRegister : Map_NY8_PB1_OptionRegister
	{
		protected override int SMALL_SINK_ADDRESS { get; } = 6;

		protected override int SMALL_SINK_OFFSET { get; }
	}

	internal class Map_NY8A051F_PB2_OptionRegister : Map_NY8_PB2_OptionRegister
	{
		protected override int SMALL_SINK_ADDRESS { get; } = 6;

		protected override int SMALL_SINK_OFFSET { get; }
	}

	internal class Map_NY8A051F_PB3_OptionRegister : Map_NY8_PB3_OptionRegister
	{
		protected override int SMALL_SINK_ADDRESS { get; } = 6;

		protected override int SMALL_SINK_OFFSET { get; }
	}

	internal class Map_NY8A051F_PB4_OptionRegister : Map_NY8_PB4_OptionRegister
	{
		protected override int SMALL_SINK_ADDRESS { get; } = 6;

		protected override int SMALL_SINK_OFFSET { get; }
	}

	internal class Map_NY8A051F_PB5_OptionRegister : Map_NY8_PB5_OptionRegister
	{
		protected override int SMALL_SINK_ADDRESS { get; } = 6;

		protected override int SMALL_SINK_OFFSET { get; }
	}
}
