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
        Unknown = -1
    }
}
