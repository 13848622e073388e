/*
 * Places PD5 at bit 5 of addresses 3 and 8, sharing input-type bit 7 of address 5 with PD4, PD6
 * and PD7.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PD5_OptionRegister : Abstract_Map_TELTENIX_PD_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 5;
            protected override int INPUT_TYPE_OFFSET { get; } = 7;
        }
    }
}
