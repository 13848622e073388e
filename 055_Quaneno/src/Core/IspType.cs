namespace Quaneno.Core
{
    /// <summary>
    /// ISP transport type. Unknown is -1, meaning not set.
    /// </summary>
    public enum IspType
    {
        /// <summary>
        /// UART is 0, so the default value of an IspType field means UART, not Unknown.
        /// </summary>
        UART = 0,

        /// <summary>
        /// NFC transport.
        /// </summary>
        NFC = 1,

        /// <summary>
        /// Means not set.
        /// </summary>
        Unknown = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>None</summary>
        None = 2
    }
}
