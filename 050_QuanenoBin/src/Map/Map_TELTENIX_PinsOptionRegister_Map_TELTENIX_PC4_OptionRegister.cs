/*
 * Places PC4 at bit 4 of addresses 2 and 8, sharing input-type bit 5 with PC5 to PC7.
 */
namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PC4_OptionRegister : Abstract_Map_TELTENIX_PC_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 4;
            protected override int INPUT_TYPE_OFFSET { get; } = 5;
        }
    }
}
