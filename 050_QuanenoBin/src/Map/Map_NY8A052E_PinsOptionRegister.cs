/*
 * Builds a pin option table from Map_NY8_PinsOptionRegister in which only six pins keep a
 * SmallSink option. The constructor first replaces PA4, PA5 and PB0 to PB3 with nested classes
 * that move the small sink address and offset. It then removes SmallSink from the eight pins in
 * the loop list.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal class Map_NY8A052E_PinsOptionRegister
        : Map_NY8_PinsOptionRegister
    {
        #region Constructors

        internal Map_NY8A052E_PinsOptionRegister()
        {
            // Every replacement uses address 12 with a different offset. PB0 to PB3 take 8 to 11,
            // and PA4 and PA5 take 12 and 13. Together the six pins fill offsets 8 through 13 with
            // no overlap.
            this[PinType.PA4] = new Map_NY8A052E_PA4_OptionRegister();
            this[PinType.PA5] = new Map_NY8A052E_PA5_OptionRegister();

            this[PinType.PB0] = new Map_NY8A052E_PB0_OptionRegister();
            this[PinType.PB1] = new Map_NY8A052E_PB1_OptionRegister();
            this[PinType.PB2] = new Map_NY8A052E_PB2_OptionRegister();
            this[PinType.PB3] = new Map_NY8A052E_PB3_OptionRegister();

            // The removal list shares no pin with the six replaced above, so each pin given a new
            // small sink position is left out of the removal. PA0 to PA3 and PB4 to PB7 lose
            // SmallSink.
            foreach (PinType pin in new PinType[] {
                PinType.PA0,
                PinType.PA1,
                PinType.PA2,
                PinType.PA3,

                PinType.PB4,
                PinType.PB5,
                PinType.PB6,
                PinType.PB7,
            })
            {
                this.Remove(pin, OptionItem.SmallSink);
            }
        }

        #endregion

        #region Base

        internal class Map_NY8A052E_PA4_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PA4_OptionRegister
        {
            protected override int SMALL_SINK_ADDRESS { get; } = 12;
            protected override int SMALL_SINK_OFFSET { get; } = 12;
        }

        internal class Map_NY8A052E_PA5_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PA5_OptionRegister
        {
            protected override int SMALL_SINK_ADDRESS { get; } = 12;
            protected override int SMALL_SINK_OFFSET { get; } = 13;
        }

        internal class Map_NY8A052E_PB0_OptionRegister
            :Map_NY8_PinsOptionRegister.Map_NY8_PB0_OptionRegister
        {
            protected override int SMALL_SINK_ADDRESS { get; } = 12;
            protected override int SMALL_SINK_OFFSET { get; } = 8;
        }

        internal class Map_NY8A052E_PB1_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PB1_OptionRegister
        {
            protected override int SMALL_SINK_ADDRESS { get; } = 12;
            protected override int SMALL_SINK_OFFSET { get; } = 9;
        }

        internal class Map_NY8A052E_PB2_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PB2_OptionRegister
        {
            protected override int SMALL_SINK_ADDRESS { get; } = 12;
            protected override int SMALL_SINK_OFFSET { get; } = 10;
        }

        internal class Map_NY8A052E_PB3_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PB3_OptionRegister
        {
            protected override int SMALL_SINK_ADDRESS { get; } = 12;
            protected override int SMALL_SINK_OFFSET { get; } = 11;
        }

        #endregion
    }
}
