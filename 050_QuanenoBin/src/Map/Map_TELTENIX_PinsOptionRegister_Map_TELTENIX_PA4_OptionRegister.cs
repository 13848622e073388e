/*
 * Places PA4 at bit 4 of addresses 0 and 8; its input type is bit 1, shared with PA5 to PA7.
 */
namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PA4_OptionRegister : Abstract_Map_TELTENIX_PA_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 4;
            protected override int INPUT_TYPE_OFFSET { get; } = 1;
        }
    }
}
