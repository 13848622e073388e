namespace Quaneno.Core
{
    /// <summary>
    /// Hardware bug.
    /// </summary>
    public enum HardwareBug
    {
        /// <summary>
        /// NONE is 0, while NY8_DAA is 10 and IxbeZo_SRAM is 1. These values are not ordered by
        /// declaration.
        /// </summary>
        NONE = 0,
        NY8_DAA = 10,
        IxbeZo_SRAM = 1,

        // Names the tools use: one that respells or restates a member above shares its value.
        DAA = 11,
        DaaBug = 12,
        FTRamTestSupport = 13,
        LS63 = 14,
        NoDasCommand = 15
    }
}
