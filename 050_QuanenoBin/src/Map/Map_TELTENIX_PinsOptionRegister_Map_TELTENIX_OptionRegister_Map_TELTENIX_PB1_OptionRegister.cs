/*
 * Places PB1 at bit 1 of addresses 1 and 8; its input type is bit 2, shared with PB0, PB2 and PB3.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PB1_OptionRegister : Abstract_Map_TELTENIX_PB_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 1;
            protected override int INPUT_TYPE_OFFSET { get; } = 2;
        }
    }
}
