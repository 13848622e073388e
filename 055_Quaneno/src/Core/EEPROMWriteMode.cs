namespace Quaneno.Core
{
    /// <summary>
    /// EEPROM write mode.
    /// </summary>
    public enum EEPROMWriteMode
    {
        /// <summary>
        /// Continuous write.
        /// </summary>
        ContinuousWrite,
        /// <summary>
        /// One byte.
        /// </summary>
        OneByte,
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = -1,
        Direct = 2,
        Indirect = 3,
        Low = 4,
        High = 5,
        Normal = 6,
        Reserved = 7,
        Enable = 8,
        Disable = 9,
        ENABLE = 10,
        DISABLE = 11,

        // Names the tools use: one that respells or restates a member above shares its value.
        Continuous = 12,
        Explicit = 13,
        HardwareContinuousWrite = 14,
        Implicit = 15
    }
}
