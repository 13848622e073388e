/*
 * The sample rates Hz256, Hz128, Hz64 and Hz32 take 0 to 3, and Unknown is -1.
 */
namespace Quaneno.Core
{
    public enum VolBiasSampleFreq
    {
        Unknown = -1,
        Hz256 = 0x0000,
        Hz128 = 0x0001,
        Hz64 = 0x0002,
        Hz32 = 0x0003
    }
}
