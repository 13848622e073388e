/*
 * Places PC6 at bit 6 of addresses 2 and 8; its input type is bit 5, shared with PC4 to PC7.
 */
namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PC6_OptionRegister : Abstract_Map_TELTENIX_PC_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 6;
            protected override int INPUT_TYPE_OFFSET { get; } = 5;
        }
    }
}
