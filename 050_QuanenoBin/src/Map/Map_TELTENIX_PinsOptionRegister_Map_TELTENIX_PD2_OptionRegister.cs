/*
 * Places PD2 at bit 2 of address 3, read as enable and as inverted Segment, with input-type bit 6
 * of address 5.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PD2_OptionRegister : Abstract_Map_TELTENIX_PD_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 2;
            protected override int INPUT_TYPE_OFFSET { get; } = 6;
        }
    }
}
