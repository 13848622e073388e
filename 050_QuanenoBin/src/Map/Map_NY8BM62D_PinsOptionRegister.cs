/*
 * Gives fourteen pins, PA0 to PA7 and PB0 to PB5, their own comparator-input address and offset on
 * top of the Map_NY8_PinsOptionRegister table. The constructor lets the base build the table
 * first. It then overwrites each of those pins with a nested class whose only change is the two
 * overridden comparator properties. PB6, PB7 and any other pins keep the base entries. No option
 * is removed here.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal class Map_NY8BM62D_PinsOptionRegister
        : Map_NY8_PinsOptionRegister
    {
        #region Constructors

        /// <summary>
        /// The explicit base() call does what the implicit one would. It shows that the base table
        /// is built before the assignments below overwrite its entries.
        /// </summary>
        internal Map_NY8BM62D_PinsOptionRegister()
            : base()
        {
            this[PinType.PA0] = new Map_NY8BM62D_PA0_OptionRegister();
            this[PinType.PA1] = new Map_NY8BM62D_PA1_OptionRegister();
            this[PinType.PA2] = new Map_NY8BM62D_PA2_OptionRegister();
            this[PinType.PA3] = new Map_NY8BM62D_PA3_OptionRegister();
            this[PinType.PA4] = new Map_NY8BM62D_PA4_OptionRegister();
            this[PinType.PA5] = new Map_NY8BM62D_PA5_OptionRegister();
            this[PinType.PA6] = new Map_NY8BM62D_PA6_OptionRegister();
            this[PinType.PA7] = new Map_NY8BM62D_PA7_OptionRegister();

            this[PinType.PB0] = new Map_NY8BM62D_PB0_OptionRegister();
            this[PinType.PB1] = new Map_NY8BM62D_PB1_OptionRegister();
            this[PinType.PB2] = new Map_NY8BM62D_PB2_OptionRegister();
            this[PinType.PB3] = new Map_NY8BM62D_PB3_OptionRegister();
            this[PinType.PB4] = new Map_NY8BM62D_PB4_OptionRegister();
            this[PinType.PB5] = new Map_NY8BM62D_PB5_OptionRegister();
        }

        #endregion

        #region Base

        /// <summary>
        /// PA0, PA1 and PA2 sit at address 4 with offsets 11, 12 and 13.
        /// </summary>
        internal class Map_NY8BM62D_PA0_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PA0_OptionRegister
        {
            /// <summary>
            /// Each override is a get-only auto-property set once per instance. Code that reads
            /// COMPARATOR_INPUT_ADDRESS or COMPARATOR_INPUT_OFFSET through this object gets these
            /// values instead of the base ones.
            /// </summary>
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 4;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 11;
        }

        internal class Map_NY8BM62D_PA1_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PA1_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 4;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 12;
        }

        internal class Map_NY8BM62D_PA2_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PA2_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 4;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 13;
        }

        internal class Map_NY8BM62D_PA3_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PA3_OptionRegister
        {
            /// <summary>
            /// This offset has no initializer, so it reads as 0. PA3 therefore sits at address 10,
            /// offset 0, just below PA4, PA5 and PA6 at offsets 1, 2 and 3.
            /// </summary>
            protected override int COMPARATOR_INPUT_OFFSET { get; }
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 10;
        }

        internal class Map_NY8BM62D_PA4_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PA4_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 10;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 1;
        }

        internal class Map_NY8BM62D_PA5_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PA5_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 10;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 2;
        }

        internal class Map_NY8BM62D_PA6_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PA6_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 10;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 3;
        }

        /// <summary>
        /// Address 8 holds PA7 at offset 1 and PB0 to PB3 at offsets 2 to 5. Across all fourteen
        /// pins in this class no address and offset pair repeats.
        /// </summary>
        internal class Map_NY8BM62D_PA7_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PA7_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 8;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 1;
        }

        internal class Map_NY8BM62D_PB0_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PB0_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 8;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 2;
        }

        internal class Map_NY8BM62D_PB1_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PB1_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 8;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 3;
        }

        internal class Map_NY8BM62D_PB2_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PB2_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 8;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 4;
        }

        internal class Map_NY8BM62D_PB3_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PB3_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 8;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 5;
        }

        internal class Map_NY8BM62D_PB4_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PB4_OptionRegister
        {
            /// <summary>
            /// PB4 is the only pin here at address 12, with offset 12.
            /// </summary>
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 12;
            protected override int COMPARATOR_INPUT_OFFSET { get; } = 12;
        }

        internal class Map_NY8BM62D_PB5_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PB5_OptionRegister
        {
            /// <summary>
            /// As with PA3, the offset has no initializer and reads as 0, which gives PB5 address
            /// 6, offset 0.
            /// </summary>
            protected override int COMPARATOR_INPUT_OFFSET { get; }
            protected override int COMPARATOR_INPUT_ADDRESS { get; } = 6;
        }

        #endregion
    }
}
