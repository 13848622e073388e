/*
 * Builds the same settings table as its base but swaps two pin entries for this device variant.
 * The base constructor runs first and fills every entry. This constructor's indexer assignments
 * then replace the clock output and reset entries, so their codes name IOA6 and IOA5 instead of
 * IOB4 and IOB3. Every other entry comes from the base unchanged.
 */
#region

using Quaneno.BelnoRen.Core.Feeling;

#endregion

namespace Quaneno.BelnoRen.Core.Collection
{
    class FM8PE54_ConfigCollection : FM8PE53B_ConfigCollection
    {
        internal FM8PE54_ConfigCollection()
        {
            this[ConfigTypes.Internal_InstructionClockOutput] = new Option<OscoutTypes>(
                0,
                11,
                1,
                OscoutTypes.OSCO,
                new System.Collections.Generic.Dictionary<byte, OscoutTypes>()
                {
                    {
                        0,
                        OscoutTypes.OSCO
                    },
                    {
                        1,
                        OscoutTypes.IOA6
                    }
                });
            this[ConfigTypes.Internal_Reset] = new Option<RstbinTypes>(0, 12, 1, RstbinTypes.IOA5,
                new System.Collections.Generic.Dictionary<byte, RstbinTypes>()
                {
                    {
                        0,
                        RstbinTypes.IOA5
                    },
                    {
                        1,
                        RstbinTypes.RSTB
                    }
                });
        }
    }
}
