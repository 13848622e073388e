/*
 * Places PA7 at bit 7 of addresses 0 and 8; its input type is bit 1, shared with PA4 to PA6.
 */
namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PA7_OptionRegister : Abstract_Map_TELTENIX_PA_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 7;
            protected override int INPUT_TYPE_OFFSET { get; } = 1;
        }
    }
}
