/*
 * Lists the input settings a pin can take, with -1 marking an unknown setting and 0 a disabled
 * one.
 */
namespace Quaneno.Core
{
    public enum MicronPinInputType
    {
        UNKNOWN = -1,
        DISABLE = 0,
        PULL_HIGH = 1,
        FLOATING = 2,
        PULL_DOWN_WEAK = 3,
        PULL_DOWN_STRONG = 4,
        Undefined = UNKNOWN,

        // Names the tools use: one that respells or restates a member above shares its value.
        CmosInput = 5,
        CmosLevel = 6,
        /// <summary>
        /// Float gets its own value 7, so it does not compare equal to FLOATING or Floating, which
        /// share 2.
        /// </summary>
        Float = 7,
        Floating = FLOATING,
        HighPullUp = 8,
        Input = 9,
        InputPullHigh100K = 10,
        InputPullHigh10K = 11,
        NoPull = 12,
        None = 13,
        OpenDrain = 14,
        Pull = 15,
        Pull10Kohm = 16,
        PullHigh = PULL_HIGH,
        PullHighOption = 17,
        PullUp = 18,
        Resist100K = 19,
        Resist1M = 20,
        Resist500K = 21,
        Schmitt = 22,
        Strong = 23,
        WeakPullHigh = 24
    }

}
