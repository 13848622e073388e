/*
 * Places PA0 at bit 0 of addresses 0 and 8, sharing input-type bit 0 of address 5 with PA1 to PA3.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PA0_OptionRegister : Abstract_Map_TELTENIX_PA_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 0;
            protected override int INPUT_TYPE_OFFSET { get; } = 0;
        }
    }
}
