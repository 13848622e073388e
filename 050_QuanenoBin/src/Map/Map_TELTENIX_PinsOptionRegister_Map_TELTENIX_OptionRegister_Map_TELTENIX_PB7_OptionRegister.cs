/*
 * Places PB7 at bit 7 of addresses 1 and 8; its input type is bit 3, shared with PB4 to PB6.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PB7_OptionRegister : Abstract_Map_TELTENIX_PB_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 7;
            protected override int INPUT_TYPE_OFFSET { get; } = 3;
        }
    }
}
