/*
 * Builds the NY8TM53D pin-option map from the NY8T map. The base dictionary constructor first
 * fills every pin, then this constructor overwrites the six keys PB0 to PB5. Each replacement
 * subclass overrides only the word address and bit of the comparator-input field. Drive and sink
 * bits, and PB2's extra PWM and BUZEN entries, still come from the NY8T pin classes unchanged.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
namespace Quaneno.Bin.Map
{
    internal class Map_NY8TM53D_PinsOptionRegister : Map_NY8T_PinsOptionRegister
    {
        internal Map_NY8TM53D_PinsOptionRegister()
        {
            // Indexer assignment replaces the value the base constructor already stored for the
            // key; Add would throw here because the key already exists.
            this[PinType.PB0] = new Map_NY8TM53D_PB0_OptionRegister();
            this[PinType.PB1] = new Map_NY8TM53D_PB1_OptionRegister();
            this[PinType.PB2] = new Map_NY8TM53D_PB2_OptionRegister();
            this[PinType.PB3] = new Map_NY8TM53D_PB3_OptionRegister();
            this[PinType.PB4] = new Map_NY8TM53D_PB4_OptionRegister();
            this[PinType.PB5] = new Map_NY8TM53D_PB5_OptionRegister();
        }

        internal class Map_NY8TM53D_PB0_OptionRegister : Map_NY8T_PinsOptionRegister.Map_NY8T_PB0_OptionRegister
        {
            /// <summary>
            /// Moves PB0's comparator-input bit from word 5 bit 8 in the NY8T layout to word 8 bit
            /// 2. The override is read while the base option register's constructor runs, so it
            /// must not depend on state set later in this class.
            /// </summary>
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 8;
            protected override Int32 COMPARATOR_INPUT_OFFSET => 2;
        }

        internal class Map_NY8TM53D_PB1_OptionRegister : Map_NY8T_PinsOptionRegister.Map_NY8T_PB1_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 8;
            protected override Int32 COMPARATOR_INPUT_OFFSET => 3;
        }


        internal class Map_NY8TM53D_PB2_OptionRegister : Map_NY8T_PinsOptionRegister.Map_NY8T_PB2_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 8;
            protected override Int32 COMPARATOR_INPUT_OFFSET => 4;
        }

        internal class Map_NY8TM53D_PB3_OptionRegister : Map_NY8T_PinsOptionRegister.Map_NY8T_PB3_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 8;
            protected override Int32 COMPARATOR_INPUT_OFFSET => 5;
        }


        internal class Map_NY8TM53D_PB4_OptionRegister : Map_NY8T_PinsOptionRegister.Map_NY8T_PB4_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 12;
            protected override Int32 COMPARATOR_INPUT_OFFSET => 12;
        }


        internal class Map_NY8TM53D_PB5_OptionRegister : Map_NY8T_PinsOptionRegister.Map_NY8T_PB5_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 1;
            protected override Int32 COMPARATOR_INPUT_OFFSET => 2;
        }

    }
}
