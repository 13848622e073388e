/*
 * Extends the 060D map with comparator input and small-sink locations for pins PA2–PA5 and
 * PB0–PB3. Where 060D has a class for a pin, the new class derives from it and inherits the
 * reversed instruction clock. PA3, PA5 and PB0 have no 060D class, so they derive from the generic
 * registers and set INSTRUCTION_CLOCK_REVERSE themselves. Small sink sits at address 1, offsets
 * 5–8, on port A and at address 2, offsets 5–8, on port B. PA4 also replaces its pin input type
 * register.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map;

internal class Map_NY8B060F_PinsOptionRegister : Map_NY8B060D_PinsOptionRegister
{
	internal Map_NY8B060F_PinsOptionRegister()
	{
		// This constructor runs after the 060D constructor, so each assignment replaces whatever
		// register the base map held for that pin.
		base[PinType.PA2] = new Map_NY8B060F_PA2_OptionRegister();
		base[PinType.PA3] = new Map_NY8B060F_PA3_OptionRegister();
		base[PinType.PA4] = new Map_NY8B060F_PA4_OptionRegister();
		base[PinType.PA5] = new Map_NY8B060F_PA5_OptionRegister();
		base[PinType.PB0] = new Map_NY8B060F_PB0_OptionRegister();
		base[PinType.PB1] = new Map_NY8B060F_PB1_OptionRegister();
		base[PinType.PB2] = new Map_NY8B060F_PB2_OptionRegister();
		base[PinType.PB3] = new Map_NY8B060F_PB3_OptionRegister();
	}

	internal class Map_NY8B060F_PA2_OptionRegister : Map_NY8B060D_PA2_OptionRegister
	{
		/// <summary>
		/// Port A comparator inputs use address 8 with offsets 3, 4 and 5 for PA2, PA3 and PA4.
		/// </summary>
		protected override int COMPARATOR_INPUT_ADDRESS => 8;

		protected override int COMPARATOR_INPUT_OFFSET => 3;

		protected override int SMALL_SINK_ADDRESS => 1;

		protected override int SMALL_SINK_OFFSET => 5;
	}

	/// <summary>
	/// This derives from the generic PA3 register because 060D defines no PA3 class, so the
	/// reversed clock flag is declared here.
	/// </summary>
	internal class Map_NY8B060F_PA3_OptionRegister : Map_NY8_PA3_OptionRegister
	{
		protected override bool INSTRUCTION_CLOCK_REVERSE => true;

		protected override int COMPARATOR_INPUT_ADDRESS => 8;

		protected override int COMPARATOR_INPUT_OFFSET => 4;

		protected override int SMALL_SINK_ADDRESS => 1;

		protected override int SMALL_SINK_OFFSET => 6;
	}

	internal class Map_NY8B060F_PA4_OptionRegister : Map_NY8B060D_PA4_OptionRegister
	{
		protected override int COMPARATOR_INPUT_ADDRESS => 8;

		protected override int COMPARATOR_INPUT_OFFSET => 5;

		protected override int SMALL_SINK_ADDRESS => 1;

		protected override int SMALL_SINK_OFFSET => 7;

		internal Map_NY8B060F_PA4_OptionRegister()
		{
			// This runs after the base register's constructor, so it replaces the inherited pin
			// input type entry. It uses the same 0 and 1 mapping as the 050E1 PB3 register, but
			// its trailing arguments are 1, 2, 1 instead of 7, 8, 1.
			base[OptionItem.PinInputType] =
				new Register<PinInputType>(PinInputType.RegisterControl,
					new Dictionary<int, PinInputType>
					{
						{ 0, PinInputType.HighLevelHold_M1 },
						{ 1, PinInputType.RegisterControl },
					},
					1, 2, 1
				);
		}
	}

	/// <summary>
	/// PA5 overrides no comparator input location, so it keeps the one from the generic PA5
	/// register.
	/// </summary>
	internal class Map_NY8B060F_PA5_OptionRegister : Map_NY8_PA5_OptionRegister
	{
		protected override bool INSTRUCTION_CLOCK_REVERSE => true;

		protected override int SMALL_SINK_ADDRESS => 1;

		protected override int SMALL_SINK_OFFSET => 8;
	}

	/// <summary>
	/// PB0 has no 060D class, so it derives from the generic register and sets the reversed clock
	/// itself.
	/// </summary>
	internal class Map_NY8B060F_PB0_OptionRegister : Map_NY8_PB0_OptionRegister
	{
		/// <summary>
		/// Port B comparator inputs for PB0 to PB2 use address 3, offsets 5 to 7.
		/// </summary>
		protected override int COMPARATOR_INPUT_ADDRESS => 3;

		protected override int COMPARATOR_INPUT_OFFSET => 5;

		protected override bool INSTRUCTION_CLOCK_REVERSE => true;

		protected override int SMALL_SINK_ADDRESS { get; } = 2;
		protected override int SMALL_SINK_OFFSET { get; } = 5;
	}

	internal class Map_NY8B060F_PB1_OptionRegister : Map_NY8B060D_PB1_OptionRegister
	{
		protected override int COMPARATOR_INPUT_ADDRESS => 3;

		protected override int COMPARATOR_INPUT_OFFSET => 6;

		protected override int SMALL_SINK_ADDRESS { get; } = 2;
		protected override int SMALL_SINK_OFFSET { get; } = 6;
	}

	internal class Map_NY8B060F_PB2_OptionRegister : Map_NY8B060D_PB2_OptionRegister
	{
		protected override int COMPARATOR_INPUT_ADDRESS => 3;

		protected override int COMPARATOR_INPUT_OFFSET => 7;

		protected override int SMALL_SINK_ADDRESS { get; } = 2;
		protected override int SMALL_SINK_OFFSET { get; } = 7;
	}
	internal class Map_NY8B060F_PB3_OptionRegister : Map_NY8B060D_PB3_OptionRegister
	{
		/// <summary>
		/// PB3 breaks the port B comparator pattern: it uses address 7, offset 9, rather than
		/// address 3, offset 8.
		/// </summary>
		protected override int COMPARATOR_INPUT_ADDRESS => 7;

		protected override int COMPARATOR_INPUT_OFFSET => 9;

		protected override int SMALL_SINK_ADDRESS { get; } = 2;
		protected override int SMALL_SINK_OFFSET { get; } = 8;
	}
}
