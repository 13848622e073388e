/*
 * Places PC5 at bit 5 of addresses 2 and 8, sharing input-type bit 5 with PC4, PC6 and PC7.
 */
namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PC5_OptionRegister : Abstract_Map_TELTENIX_PC_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 5;
            protected override int INPUT_TYPE_OFFSET { get; } = 5;
        }
    }
}
