/*
 * Places PC1 at bit 1 of addresses 2 and 8, sharing input-type bit 4 with PC0, PC2 and PC3.
 */
namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PC1_OptionRegister : Abstract_Map_TELTENIX_PC_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 1;
            protected override int INPUT_TYPE_OFFSET { get; } = 4;
        }
    }
}
