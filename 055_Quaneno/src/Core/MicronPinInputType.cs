namespace Quaneno.Core
{
    public enum MicronPinInputType
    {
        /// <summary>
        /// Sits below zero, apart from the real input settings 0 to 4.
        /// </summary>
        UNKNOWN = -1,
        DISABLE = 0,
        PULL_HIGH = 1,
        FLOATING = 2,
        PULL_DOWN_WEAK = 3,
        PULL_DOWN_STRONG = 4,
        Undefined = UNKNOWN
    }

}
