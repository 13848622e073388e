/*
 * How a conditional breakpoint compares data, numbered 0 to 7, with Unknown at -1, outside that
 * range.
 */
namespace Quaneno.USBClassLibrary
{
    public enum ConditionalBreakPointCmpType
    {
        NoCompare = 0,
        Equal = 1,
        NotEqual = 2,
        Smaller = 3,
        SmallerEqual = 4,
        Greater = 5,
        GreaterEqual = 6,
        NotCompareData = 7,
        Unknown = -1,
    }
}
