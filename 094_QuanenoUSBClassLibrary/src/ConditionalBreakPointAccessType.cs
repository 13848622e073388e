/*
 * Whether a conditional breakpoint watches writes or reads; Unknown is -1.
 */
namespace Quaneno.USBClassLibrary
{
    public enum ConditionalBreakPointAccessType
    {
        Unknown = -1,
        Write = 0,
        Read = 1,
    }
}
