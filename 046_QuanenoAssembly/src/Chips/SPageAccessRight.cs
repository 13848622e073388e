/*
 * Two access-right flags with no zero member: WO is bit 0 and RW is bit 1.
 */
namespace Quaneno.Assembly.Chips
{
    [System.Flags]
    internal enum SPageAccessRight
    {
        WO = 1 << 0,
        RW = 1 << 1
    }
}
