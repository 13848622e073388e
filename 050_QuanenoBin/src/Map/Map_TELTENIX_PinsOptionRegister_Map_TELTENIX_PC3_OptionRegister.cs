/*
 * Places PC3 at bit 3 of addresses 2 and 8; its input type is bit 4, shared with PC0 to PC2.
 */
namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PC3_OptionRegister : Abstract_Map_TELTENIX_PC_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 3;
            protected override int INPUT_TYPE_OFFSET { get; } = 4;
        }
    }
}
