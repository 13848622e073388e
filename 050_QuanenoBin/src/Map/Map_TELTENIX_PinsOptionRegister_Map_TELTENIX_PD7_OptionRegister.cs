/*
 * Places PD7 at bit 7 of addresses 3 and 8, sharing input-type bit 7 with PD4, PD5 and PD6.
 */
namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PD7_OptionRegister : Abstract_Map_TELTENIX_PD_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 7;
            protected override int INPUT_TYPE_OFFSET { get; } = 7;
        }
    }
}
