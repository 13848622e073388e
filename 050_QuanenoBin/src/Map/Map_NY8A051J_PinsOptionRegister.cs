/*
 * Builds on the 051H map and replaces all six port B registers. Every pin sets
 * INSTRUCTION_CLOCK_REVERSE to true and puts comparator input at address 12, with offsets 5, 6, 8,
 * 9, 10 and 11 from PB0 to PB5. PB0 and PB1 inherit their offsets from the 051H classes, while PB2
 * to PB5 derive from 051F and declare them here. PB0, PB1 and PB2 also place output current at
 * address 3, offsets 0, 8 and 11.
 */
namespace Quaneno.Bin.Map;

using Quaneno.Bin.Core.Options;

internal class Map_NY8A051J_PinsOptionRegister : Map_NY8A051H_PinsOptionRegister
{
	internal Map_NY8A051J_PinsOptionRegister()
	{
		base[PinType.PB0] = new Map_NY8A051J_PB0_OptionRegister();
		base[PinType.PB1] = new Map_NY8A051J_PB1_OptionRegister();
		base[PinType.PB2] = new Map_NY8A051J_PB2_OptionRegister();
		base[PinType.PB3] = new Map_NY8A051J_PB3_OptionRegister();
		base[PinType.PB4] = new Map_NY8A051J_PB4_OptionRegister();
		base[PinType.PB5] = new Map_NY8A051J_PB5_OptionRegister();
	}

	internal class Map_NY8A051J_PB0_OptionRegister : Map_NY8A051H_PB0_OptionRegister
	{
		protected override bool INSTRUCTION_CLOCK_REVERSE => true;

		/// <summary>
		/// Output current is overridden only on PB0 to PB2; PB3 to PB5 keep whatever their base
		/// classes give.
		/// </summary>
		protected override int OUTPUT_CURRENT_ADDRESS => 3;

		protected override int OUTPUT_CURRENT_OFFSET => 0;
	}

	internal class Map_NY8A051J_PB1_OptionRegister : Map_NY8A051H_PB1_OptionRegister
	{
		protected override bool INSTRUCTION_CLOCK_REVERSE => true;

		protected override int OUTPUT_CURRENT_ADDRESS => 3;

		protected override int OUTPUT_CURRENT_OFFSET => 8;
	}

	/// <summary>
	/// The 051H map defines no PB2 class, so this one derives from 051F and declares the comparator
	/// input location itself.
	/// </summary>
	internal class Map_NY8A051J_PB2_OptionRegister : Map_NY8A051F_PB2_OptionRegister
	{
		protected override bool INSTRUCTION_CLOCK_REVERSE => true;

		protected override int OUTPUT_CURRENT_ADDRESS => 3;

		protected override int OUTPUT_CURRENT_OFFSET => 11;

		/// <summary>
		/// This continues the sequence after PB1's offset 6, skipping 7: PB2 is 8, and PB3 to PB5
		/// are 9 to 11.
		/// </summary>
		protected override int COMPARATOR_INPUT_ADDRESS { get; } = 12;

		protected override int COMPARATOR_INPUT_OFFSET { get; } = 8;
	}

	internal class Map_NY8A051J_PB3_OptionRegister : Map_NY8A051F_PB3_OptionRegister
	{
		protected override bool INSTRUCTION_CLOCK_REVERSE => true;

		protected override int COMPARATOR_INPUT_ADDRESS { get; } = 12;

		protected override int COMPARATOR_INPUT_OFFSET { get; } = 9;
	}

	internal class Map_NY8A051J_PB4_OptionRegister : Map_NY8A051F_PB4_OptionRegister
	{
		protected override bool INSTRUCTION_CLOCK_REVERSE => true;

		protected override int COMPARATOR_INPUT_ADDRESS { get; } = 12;

		protected override int COMPARATOR_INPUT_OFFSET { get; } = 10;
	}

	internal class Map_NY8A051J_PB5_OptionRegister : Map_NY8A051F_PB5_OptionRegister
	{
		protected override bool INSTRUCTION_CLOCK_REVERSE => true;

		protected override int COMPARATOR_INPUT_ADDRESS { get; } = 12;

		protected override int COMPARATOR_INPUT_OFFSET { get; } = 11;
	}
}
