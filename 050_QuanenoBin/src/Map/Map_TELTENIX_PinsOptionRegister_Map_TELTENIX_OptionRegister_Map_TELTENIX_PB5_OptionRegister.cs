/*
 * Places PB5 at bit 5 of addresses 1 and 8, sharing input-type bit 3 with PB4, PB6 and PB7.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PB5_OptionRegister : Abstract_Map_TELTENIX_PB_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 5;
            protected override int INPUT_TYPE_OFFSET { get; } = 3;
        }
    }
}
