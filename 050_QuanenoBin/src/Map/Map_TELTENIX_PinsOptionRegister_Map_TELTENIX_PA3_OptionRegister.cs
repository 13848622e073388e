/*
 * Places PA3 at bit 3 of addresses 0 and 8, sharing input-type bit 0 with PA0, PA1 and PA2.
 */
namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PA3_OptionRegister : Abstract_Map_TELTENIX_PA_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 3;
            protected override int INPUT_TYPE_OFFSET { get; } = 0;
        }
    }
}
