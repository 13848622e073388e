/*
 * Builds the NY8F2481 pin-option map by starting from the NY8B_Second pin map and then replacing
 * the entries for PA0 to PA7 with subclasses of the matching NY8B_Second per-pin registers. Each
 * subclass changes only SUPPORT_SUPER_SINK, which is false for PA0 to PA3 and true for PA4 to PA7.
 * Any other keys keep whatever the base constructor gave them.
 */
namespace Quaneno.Bin.Map
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;

    internal class Map_NY8F2481_PinsOptionRegister : Map_NY8B_Second_PinsOptionRegister
    {
        /// <summary>
        /// The base constructor runs first, so these eight assignments are applied after it and
        /// take the place of anything it stored under PA0 to PA7.
        /// </summary>
        internal Map_NY8F2481_PinsOptionRegister() : base()
        {
            this[PinType.PA0] = new Map_NY8F2481_PA0_OptionRegister();
            this[PinType.PA1] = new Map_NY8F2481_PA1_OptionRegister();
            this[PinType.PA2] = new Map_NY8F2481_PA2_OptionRegister();
            this[PinType.PA3] = new Map_NY8F2481_PA3_OptionRegister();
            this[PinType.PA4] = new Map_NY8F2481_PA4_OptionRegister();
            this[PinType.PA5] = new Map_NY8F2481_PA5_OptionRegister();
            this[PinType.PA6] = new Map_NY8F2481_PA6_OptionRegister();
            this[PinType.PA7] = new Map_NY8F2481_PA7_OptionRegister();
        }

        /// <summary>
        /// Each nested class inherits all of its options from the NY8B_Second register for the same
        /// pin and changes only the super-sink flag.
        /// </summary>
        internal class Map_NY8F2481_PA0_OptionRegister : Map_NY8B_Second_PinsOptionRegister.Map_NY8B_Second_PA0_OptionRegister
        {
            /// <summary>
            /// The lower four port A pins, PA0 to PA3, report no super-sink support.
            /// </summary>
            protected override bool SUPPORT_SUPER_SINK => false;
        }

        internal class Map_NY8F2481_PA1_OptionRegister : Map_NY8B_Second_PinsOptionRegister.Map_NY8B_Second_PA1_OptionRegister
        {
            protected override bool SUPPORT_SUPER_SINK => false;
        }

        internal class Map_NY8F2481_PA2_OptionRegister : Map_NY8B_Second_PinsOptionRegister.Map_NY8B_Second_PA2_OptionRegister
        {
            protected override bool SUPPORT_SUPER_SINK => false;
        }

        internal class Map_NY8F2481_PA3_OptionRegister : Map_NY8B_Second_PinsOptionRegister.Map_NY8B_Second_PA3_OptionRegister
        {
            protected override bool SUPPORT_SUPER_SINK => false;
        }

        internal class Map_NY8F2481_PA4_OptionRegister : Map_NY8B_Second_PinsOptionRegister.Map_NY8B_Second_PA4_OptionRegister
        {
            /// <summary>
            /// From PA4 upward the flag turns true, so on this chip only PA4 to PA7 report
            /// super-sink support.
            /// </summary>
            protected override bool SUPPORT_SUPER_SINK => true;
        }

        internal class Map_NY8F2481_PA5_OptionRegister : Map_NY8B_Second_PinsOptionRegister.Map_NY8B_Second_PA5_OptionRegister
        {
            protected override bool SUPPORT_SUPER_SINK => true;
        }

        internal class Map_NY8F2481_PA6_OptionRegister : Map_NY8B_Second_PinsOptionRegister.Map_NY8B_Second_PA6_OptionRegister
        {
            protected override bool SUPPORT_SUPER_SINK => true;
        }

        internal class Map_NY8F2481_PA7_OptionRegister : Map_NY8B_Second_PinsOptionRegister.Map_NY8B_Second_PA7_OptionRegister
        {
            protected override bool SUPPORT_SUPER_SINK => true;
        }
    }
}
