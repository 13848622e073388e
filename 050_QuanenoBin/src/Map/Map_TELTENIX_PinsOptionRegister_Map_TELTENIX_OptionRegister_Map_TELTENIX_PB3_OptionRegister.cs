/*
 * Places PB3 at bit 3 of address 1, read as enable and as inverted PWM, BUZEN and Segment, and
 * input-type bit 2.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PB3_OptionRegister : Abstract_Map_TELTENIX_PB_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 3;
            protected override int INPUT_TYPE_OFFSET { get; } = 2;
        }
    }
}
