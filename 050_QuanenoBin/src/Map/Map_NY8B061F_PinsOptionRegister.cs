/*
 * Builds the pin option register table for one chip map. The constructor stores a nested subclass
 * in the inherited indexer for each of the fourteen pins, PA0 to PA7 and PB0 to PB5. Each nested
 * class reuses the option logic of an NY8 pin register (for PA4, the NY8B062F1 one) and overrides
 * only constant properties. All fourteen return true for INSTRUCTION_CLOCK_REVERSE. Eleven of them
 * also supply their own COMPARATOR_INPUT_ADDRESS and COMPARATOR_INPUT_OFFSET pair.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal class Map_NY8B061F_PinsOptionRegister : Map_NY8B062F1_PinsOptionRegister
    {
        /// <summary>
        /// This body runs after the Map_NY8B062F1_PinsOptionRegister constructor has finished, so
        /// these are the last assignments made to each pin key during construction. A pin left out
        /// here would be served by whatever the base type stores for it, if anything.
        /// </summary>
        internal Map_NY8B061F_PinsOptionRegister()
        {
            this[PinType.PA0] = new Map_NY8B061F_PA0_OptionRegister();
            this[PinType.PA1] = new Map_NY8B061F_PA1_OptionRegister();
            this[PinType.PA2] = new Map_NY8B061F_PA2_OptionRegister();
            this[PinType.PA3] = new Map_NY8B061F_PA3_OptionRegister();
            this[PinType.PA4] = new Map_NY8B061F_PA4_OptionRegister();
            this[PinType.PA5] = new Map_NY8B061F_PA5_OptionRegister();
            this[PinType.PA6] = new Map_NY8B061F_PA6_OptionRegister();
            this[PinType.PA7] = new Map_NY8B061F_PA7_OptionRegister();
            this[PinType.PB0] = new Map_NY8B061F_PB0_OptionRegister();
            this[PinType.PB1] = new Map_NY8B061F_PB1_OptionRegister();
            this[PinType.PB2] = new Map_NY8B061F_PB2_OptionRegister();
            this[PinType.PB3] = new Map_NY8B061F_PB3_OptionRegister();
            this[PinType.PB4] = new Map_NY8B061F_PB4_OptionRegister();
            this[PinType.PB5] = new Map_NY8B061F_PB5_OptionRegister();
        }

        /// <summary>
        /// PA0 to PA4 share address 8 and take offsets 1 to 5 in pin order. PA0 therefore maps to
        /// the pair 8 and 1, and PA4 to 8 and 5.
        /// </summary>
        internal class Map_NY8B061F_PA0_OptionRegister : Map_NY8_PinsOptionRegister.Map_NY8_PA0_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 8;

            protected override int COMPARATOR_INPUT_OFFSET => 1;

            /// <summary>
            /// The flag is overridden separately in every class, so changing it for one pin means
            /// editing only that pin's class.
            /// </summary>
            protected override bool INSTRUCTION_CLOCK_REVERSE => true;
        }

        internal class Map_NY8B061F_PA1_OptionRegister : Map_NY8_PinsOptionRegister.Map_NY8_PA1_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 8;

            protected override int COMPARATOR_INPUT_OFFSET => 2;

            protected override bool INSTRUCTION_CLOCK_REVERSE => true;
        }

        internal class Map_NY8B061F_PA2_OptionRegister : Map_NY8_PinsOptionRegister.Map_NY8_PA2_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 8;

            protected override int COMPARATOR_INPUT_OFFSET => 3;
            protected override bool INSTRUCTION_CLOCK_REVERSE => true;
        }

        internal class Map_NY8B061F_PA3_OptionRegister : Map_NY8_PinsOptionRegister.Map_NY8_PA3_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 8;

            protected override int COMPARATOR_INPUT_OFFSET => 4;
            protected override bool INSTRUCTION_CLOCK_REVERSE => true;
        }

        /// <summary>
        /// PA4 derives from the NY8B062F1 PA4 register instead of the NY8 one. It inherits that
        /// map's PA4 behaviour and swaps in the pair 8 and 5.
        /// </summary>
        internal class Map_NY8B061F_PA4_OptionRegister : Map_NY8B062F1_PinsOptionRegister.Map_NY8B062F1_PA4_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 8;

            protected override int COMPARATOR_INPUT_OFFSET => 5;

            protected override bool INSTRUCTION_CLOCK_REVERSE => true;
        }

        /// <summary>
        /// PA5 overrides only the clock flag. Its comparator input address and offset stay as
        /// Map_NY8_PA5_OptionRegister defines them.
        /// </summary>
        internal class Map_NY8B061F_PA5_OptionRegister : Map_NY8_PinsOptionRegister.Map_NY8_PA5_OptionRegister
        {
            protected override bool INSTRUCTION_CLOCK_REVERSE => true;
        }

        /// <summary>
        /// As with PA5, only the clock flag changes here.
        /// </summary>
        internal class Map_NY8B061F_PA6_OptionRegister : Map_NY8_PinsOptionRegister.Map_NY8_PA6_OptionRegister
        {
            protected override bool INSTRUCTION_CLOCK_REVERSE => true;
        }

        /// <summary>
        /// As with PA5, only the clock flag changes here.
        /// </summary>
        internal class Map_NY8B061F_PA7_OptionRegister : Map_NY8_PinsOptionRegister.Map_NY8_PA7_OptionRegister
        {
            protected override bool INSTRUCTION_CLOCK_REVERSE => true;
        }

        /// <summary>
        /// PB0 to PB2 use address 3 with offsets 5, 6 and 7. PB0's pair (3 and 5) differs from
        /// PA4's (8 and 5) only in the address.
        /// </summary>
        internal class Map_NY8B061F_PB0_OptionRegister : Map_NY8_PinsOptionRegister.Map_NY8_PB0_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 3;

            protected override int COMPARATOR_INPUT_OFFSET => 5;
            protected override bool INSTRUCTION_CLOCK_REVERSE => true;
        }

        internal class Map_NY8B061F_PB1_OptionRegister : Map_NY8_PinsOptionRegister.Map_NY8_PB1_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 3;

            protected override int COMPARATOR_INPUT_OFFSET => 6;
            protected override bool INSTRUCTION_CLOCK_REVERSE => true;
        }

        internal class Map_NY8B061F_PB2_OptionRegister : Map_NY8_PinsOptionRegister.Map_NY8_PB2_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 3;

            protected override int COMPARATOR_INPUT_OFFSET => 7;
            protected override bool INSTRUCTION_CLOCK_REVERSE => true;
        }

        /// <summary>
        /// PB3 to PB5 move to address 7 with offsets 9, 10 and 11, so PB3 maps to 7 and 9 and PB5
        /// to 7 and 11.
        /// </summary>
        internal class Map_NY8B061F_PB3_OptionRegister : Map_NY8_PinsOptionRegister.Map_NY8_PB3_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 7;

            protected override int COMPARATOR_INPUT_OFFSET => 9;
            protected override bool INSTRUCTION_CLOCK_REVERSE => true;
        }

        internal class Map_NY8B061F_PB4_OptionRegister : Map_NY8_PinsOptionRegister.Map_NY8_PB4_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 7;

            protected override int COMPARATOR_INPUT_OFFSET => 10;
            protected override bool INSTRUCTION_CLOCK_REVERSE => true;
        }

        internal class Map_NY8B061F_PB5_OptionRegister : Map_NY8_PinsOptionRegister.Map_NY8_PB5_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 7;

            protected override int COMPARATOR_INPUT_OFFSET => 11;
            protected override bool INSTRUCTION_CLOCK_REVERSE => true;
        }
    }
}
