/*
 * Register page a conditional breakpoint targets, numbered 0 to 3; Unknown is -1.
 */
namespace Quaneno.USBClassLibrary
{
    public enum ConditionalBreakPointRegType
    {
        RPage = 0,
        FPage = 1,
        SPage = 2,
        TPage = 3,
        Unknown = -1,
    }
}
