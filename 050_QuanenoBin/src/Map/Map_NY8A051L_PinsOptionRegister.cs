/*
 * Builds one chip's pin option table on top of Map_NY8A051G_PinsOptionRegister. The constructor
 * replaces the entries for PB1 to PB5 with nested register classes, then removes the SmallSink
 * option from PB0, PB1 and PB2. The nested classes derive from the Map_NY8A051F pin classes. Each
 * one only moves the comparator-input address and offset. PB3 also installs its own PinInputType
 * register.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal class Map_NY8A051L_PinsOptionRegister
        : Map_NY8A051G_PinsOptionRegister
    {
        #region Constructors

        internal Map_NY8A051L_PinsOptionRegister()
        {
            // The base constructor has already run, so each indexer assignment overwrites the
            // entry the base made for that pin. PB0 and every pin not listed here keep their base
            // entries.
            this[PinType.PB1] = new Map_NY8A051L_PB1_OptionRegister();
            this[PinType.PB2] = new Map_NY8A051L_PB2_OptionRegister();
            this[PinType.PB3] = new Map_NY8A051L_PB3_OptionRegister();
            this[PinType.PB4] = new Map_NY8A051L_PB4_OptionRegister();
            this[PinType.PB5] = new Map_NY8A051L_PB5_OptionRegister();

            // This loop runs after the assignments, so the new PB1 and PB2 registers are already
            // in place when SmallSink is removed from them. PB3, PB4 and PB5 are not in the list.
            foreach (PinType pin in new PinType[] {
                PinType.PB0,
                PinType.PB1,
                PinType.PB2,
            })
            {
                this.Remove(pin, OptionItem.SmallSink);
            }
        }

        #endregion

        #region Base

        internal class Map_NY8A051L_PB1_OptionRegister
            : Map_NY8A051F_PinsOptionRegister.Map_NY8A051F_PB1_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 3;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 2;
        }

        internal class Map_NY8A051L_PB2_OptionRegister
            : Map_NY8A051F_PinsOptionRegister.Map_NY8A051F_PB2_OptionRegister
        {
            /// <summary>
            /// PB2 to PB5 share address 12 and take offsets 8, 9, 10 and 11, one per pin. PB1 alone
            /// uses address 3 with offset 2.
            /// </summary>
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 12;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 8;
        }

        internal class Map_NY8A051L_PB3_OptionRegister
            : Map_NY8A051F_PinsOptionRegister.Map_NY8A051F_PB3_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 12;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 9;

            internal Map_NY8A051L_PB3_OptionRegister()
            {
                // Replaces the inherited PinInputType entry. The first argument is
                // RegisterControl, and the map turns 0 into HighLevelHold_M1 and 1 into
                // RegisterControl. Map_NY8A054E1 passes these same arguments for PA3.
                this[OptionItem.PinInputType] = new Core.Register<PinInputType>(
                    PinInputType.RegisterControl,
                    new System.Collections.Generic.Dictionary<int, PinInputType>()
                    {
                    {0, PinInputType.HighLevelHold_M1},
                    {1, PinInputType.RegisterControl},
                    },
                    7,
                    8, 1
                );
            }
        }

        internal class Map_NY8A051L_PB4_OptionRegister
            : Map_NY8A051F_PinsOptionRegister.Map_NY8A051F_PB4_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 12;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 10;
        }

        internal class Map_NY8A051L_PB5_OptionRegister
            : Map_NY8A051F_PinsOptionRegister.Map_NY8A051F_PB5_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 12;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 11;
        }

        #endregion
    }
}
