/*
 * Places PA2 at bit 2 of addresses 0 and 8; its input type is bit 0, shared with PA0 to PA3.
 */
namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PA2_OptionRegister : Abstract_Map_TELTENIX_PA_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 2;
            protected override int INPUT_TYPE_OFFSET { get; } = 0;
        }
    }
}
