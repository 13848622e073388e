/*
 * Replaces all eight port A registers, PA0 through PA7, with classes that place the comparator
 * input and pull-high resistor options for this part. Every pin points the pull-high resistor at
 * address 12, offset 6. PA0 to PA2 set comparator input at address 4, offsets 11 to 13. PA3 to PA7
 * override only the offset and keep the comparator input address from their generic base class.
 */
namespace Quaneno.Bin.Map
{
    using Quaneno.Bin.Core.Options;

    internal class Map_NY8B062A_PinsOptionRegister : Map_NY8_PinsOptionRegister
    {
        internal Map_NY8B062A_PinsOptionRegister()
        {
            // These indexer assignments run after the base constructor and replace its port A
            // entries; the port B entries are left as the base map set them.
            this[PinType.PA0] = new Map_NY8B062A_PA0_OptionRegister();
            this[PinType.PA1] = new Map_NY8B062A_PA1_OptionRegister();
            this[PinType.PA2] = new Map_NY8B062A_PA2_OptionRegister();
            this[PinType.PA3] = new Map_NY8B062A_PA3_OptionRegister();
            this[PinType.PA4] = new Map_NY8B062A_PA4_OptionRegister();
            this[PinType.PA5] = new Map_NY8B062A_PA5_OptionRegister();
            this[PinType.PA6] = new Map_NY8B062A_PA6_OptionRegister();
            this[PinType.PA7] = new Map_NY8B062A_PA7_OptionRegister();
        }

        internal class Map_NY8B062A_PA0_OptionRegister : Map_NY8_PA0_OptionRegister
        {
            /// <summary>
            /// PA0, PA1 and PA2 continue one sequence at address 4: offsets 11, 12 and 13.
            /// </summary>
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 4;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 11;
            /// <summary>
            /// All eight pins use this same address and offset, so they share one pull-high
            /// resistor location. Moving it for a single pin means changing only that class.
            /// </summary>
            protected override int PULL_HIGH_RESISTOR_ADDRESS { get; } = 12;
            protected override int PULL_HIGH_RESISTOR_OFFSET { get; } = 6;
        }

        internal class Map_NY8B062A_PA1_OptionRegister : Map_NY8_PA1_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 4;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 12;
            protected override int PULL_HIGH_RESISTOR_ADDRESS { get; } = 12;
            protected override int PULL_HIGH_RESISTOR_OFFSET { get; } = 6;
        }

        internal class Map_NY8B062A_PA2_OptionRegister : Map_NY8_PA2_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 4;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 13;
            protected override int PULL_HIGH_RESISTOR_ADDRESS { get; } = 12;
            protected override int PULL_HIGH_RESISTOR_OFFSET { get; } = 6;
        }

        internal class Map_NY8B062A_PA3_OptionRegister : Map_NY8_PA3_OptionRegister
        {
            /// <summary>
            /// This has no initializer, so the offset is 0. The address is not overridden, so it
            /// comes from the generic PA3 register.
            /// </summary>
            protected override int COMPARATOR_INPUT_OFFSET { get; }
            protected override int PULL_HIGH_RESISTOR_ADDRESS { get; } = 12;
            protected override int PULL_HIGH_RESISTOR_OFFSET { get; } = 6;
        }

        internal class Map_NY8B062A_PA4_OptionRegister : Map_NY8_PA4_OptionRegister
        {
            /// <summary>
            /// The offsets for PA3 to PA6 run 0, 1, 2, 3.
            /// </summary>
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 1;
            protected override int PULL_HIGH_RESISTOR_ADDRESS { get; } = 12;
            protected override int PULL_HIGH_RESISTOR_OFFSET { get; } = 6;
        }

        internal class Map_NY8B062A_PA5_OptionRegister : Map_NY8_PA5_OptionRegister
        {
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 2;
            protected override int PULL_HIGH_RESISTOR_ADDRESS { get; } = 12;
            protected override int PULL_HIGH_RESISTOR_OFFSET { get; } = 6;
        }

        internal class Map_NY8B062A_PA6_OptionRegister : Map_NY8_PA6_OptionRegister
        {
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 3;
            protected override int PULL_HIGH_RESISTOR_ADDRESS { get; } = 12;
            protected override int PULL_HIGH_RESISTOR_OFFSET { get; } = 6;
        }

        internal class Map_NY8B062A_PA7_OptionRegister : Map_NY8_PA7_OptionRegister
        {
            /// <summary>
            /// PA7 uses offset 7 rather than continuing to 4 after PA6.
            /// </summary>
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 7;
            protected override int PULL_HIGH_RESISTOR_ADDRESS { get; } = 12;
            protected override int PULL_HIGH_RESISTOR_OFFSET { get; } = 6;
        }
    }
}
