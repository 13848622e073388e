/*
 * Places PC7 at bit 7 of addresses 2 and 8, sharing input-type bit 5 with PC4, PC5 and PC6.
 */
namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PC7_OptionRegister : Abstract_Map_TELTENIX_PC_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 7;
            protected override int INPUT_TYPE_OFFSET { get; } = 5;
        }
    }
}
