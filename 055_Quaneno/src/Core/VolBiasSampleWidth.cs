/*
 * The sample widths Us60, Us120, Us240 and Us480 take 0 to 3, and Unknown is -1.
 */
namespace Quaneno.Core
{
    public enum VolBiasSampleWidth
    {
        Unknown = -1,
        Us60 = 0x0000,
        Us120 = 0x0001,
        Us240 = 0x0002,
        Us480 = 0x0003,
    }
}
