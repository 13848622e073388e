/*
 * The patterns Percent100, Percent50, Percent25 and Percent0 take 0 to 3, and Unknown is -1.
 */
namespace Quaneno.Core
{
    public enum ToneSectionPattern
    {
        Percent100,
        Percent50,
        Percent25,
        Percent0,
        Unknown = -1
    }
}
