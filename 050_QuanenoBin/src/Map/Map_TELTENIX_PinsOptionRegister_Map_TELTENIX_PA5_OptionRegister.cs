/*
 * Places PA5 at bit 5 of addresses 0 and 8, sharing input-type bit 1 with PA4, PA6 and PA7.
 */
namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PA5_OptionRegister : Abstract_Map_TELTENIX_PA_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 5;
            protected override int INPUT_TYPE_OFFSET { get; } = 1;
        }
    }
}
