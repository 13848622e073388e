/*
 * Adapts the TELTENIX pin option map for the 10B variant by putting its own PB1 map in place. That
 * PB1 map's constructor sets BUZEN and Segment entries after the TELTENIX PB1 base constructor has
 * run. Both entries are built from the same pair of IntRegister parts, so they decode one shared
 * code with opposite meanings.
 */
namespace Quaneno.Bin.Map
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    /// <summary>
    /// PB1 is the only pin this variant overrides; every other pin keeps the mapping set up by the
    /// TELTENIX base class.
    /// </summary>
    class Map_TELTENIX10B_PinsOptionRegister : Map_TELTENIX_PinsOptionRegister
    {
        internal Map_TELTENIX10B_PinsOptionRegister()
        {
            // A derived constructor body runs after the base constructor, so this PB1 assignment
            // comes after the base class has set up its pins.
            this[PinType.PB1] = new Map_TELTENIX10B_PB1_OptionRegister();
        }

        /// <summary>
        /// Because this class derives from the TELTENIX PB1 map, anything the base constructor sets
        /// for options other than BUZEN and Segment is left as it is.
        /// </summary>
        internal class Map_TELTENIX10B_PB1_OptionRegister : Map_TELTENIX_PB1_OptionRegister
        {
            internal Map_TELTENIX10B_PB1_OptionRegister()
            {
                // Only code 2 gives Enabled, and the other three codes give Disabled, which is the
                // leading value.
                this[OptionItem.BUZEN] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new System.Collections.Generic.Dictionary<int, SwitchType>()
                    {
                        {
                            0,
                            SwitchType.Disabled
                        },
                        {
                            1,
                            SwitchType.Disabled
                        },
                        {
                            2,
                            SwitchType.Enabled
                        },
                        {
                            3,
                            SwitchType.Disabled
                        },
                    },
                    new IntRegister(1, ADDRESS_OFFSET, 1),
                    new IntRegister(1, 38, 1)
                );
                // This entry reads the same two parts as BUZEN but gives Enabled only on code 0.
                // For any code, at most one of BUZEN and Segment is Enabled, and codes 1 and 3
                // leave both Disabled.
                this[OptionItem.Segment] = new MultiRegister<SwitchType>(
                    SwitchType.Disabled,
                    new System.Collections.Generic.Dictionary<int, SwitchType>()
                    {
                        {
                            0,
                            SwitchType.Enabled
                        },
                        {
                            1,
                            SwitchType.Disabled
                        },
                        {
                            2,
                            SwitchType.Disabled
                        },
                        {
                            3,
                            SwitchType.Disabled
                        },
                    },
                    new IntRegister(1, ADDRESS_OFFSET, 1),
                    new IntRegister(1, 38, 1)
                );
            } // end of Map_TELTENIX10B_PB1_OptionRegister() //
        } // end of Map_TELTENIX10B_PB1_OptionRegister Class //
    } // end of Map_TELTENIX10B_PinsOptionRegister Class //
} // end of Quaneno.Bin.Map Namespace //
