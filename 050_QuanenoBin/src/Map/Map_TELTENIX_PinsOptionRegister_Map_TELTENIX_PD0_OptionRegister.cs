/*
 * Places PD0 at bit 0 of addresses 3 and 8, sharing input-type bit 6 with PD1 to PD3.
 */
namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PD0_OptionRegister : Abstract_Map_TELTENIX_PD_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 0;
            protected override int INPUT_TYPE_OFFSET { get; } = 6;
        }
    }
}
