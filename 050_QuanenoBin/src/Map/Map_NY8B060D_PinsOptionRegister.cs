/*
 * Sets INSTRUCTION_CLOCK_REVERSE to true for PA2, PA4, PA5, PB1, PB2 and PB3. Each of these
 * entries is replaced by a subclass of the generic pin register that overrides only that flag. Any
 * other pin keeps the register the base constructor put in place.
 */
using Quaneno.Bin.Core.Options;
namespace Quaneno.Bin.Map;
internal class Map_NY8B060D_PinsOptionRegister : Map_NY8_PinsOptionRegister
{
	internal Map_NY8B060D_PinsOptionRegister()
	{
		// The 060F map derives from this class, and its constructor replaces these entries again
		// after this one runs.
		base[PinType.PA2] = new Map_NY8B060D_PA2_OptionRegister();
		base[PinType.PA4] = new Map_NY8B060D_PA4_OptionRegister();
		base[PinType.PA5] = new Map_NY8B060D_PA5_OptionRegister();
		base[PinType.PB1] = new Map_NY8B060D_PB1_OptionRegister();
		base[PinType.PB2] = new Map_NY8B060D_PB2_OptionRegister();
		base[PinType.PB3] = new Map_NY8B060D_PB3_OptionRegister();
	}

	/// <summary>
	/// Each nested class differs from its generic base only in this one flag.
	/// </summary>
	internal class Map_NY8B060D_PA2_OptionRegister : Map_NY8_PA2_OptionRegister
	{
		protected override bool INSTRUCTION_CLOCK_REVERSE => true;
	}

	internal class Map_NY8B060D_PA4_OptionRegister : Map_NY8_PA4_OptionRegister
	{
		protected override bool INSTRUCTION_CLOCK_REVERSE => true;
	}

	internal class Map_NY8B060D_PA5_OptionRegister : Map_NY8_PA5_OptionRegister
	{
		protected override bool INSTRUCTION_CLOCK_REVERSE => true;
	}

	internal class Map_NY8B060D_PB1_OptionRegister : Map_NY8_PB1_OptionRegister
	{
		protected override bool INSTRUCTION_CLOCK_REVERSE => true;
	}

	internal class Map_NY8B060D_PB2_OptionRegister : Map_NY8_PB2_OptionRegister
	{
		protected override bool INSTRUCTION_CLOCK_REVERSE => true;
	}

	internal class Map_NY8B060D_PB3_OptionRegister : Map_NY8_PB3_OptionRegister
	{
		protected override bool INSTRUCTION_CLOCK_REVERSE => true;
	}
}
