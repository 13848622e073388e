namespace Quaneno.QFile
{
    /// <summary>
    /// Scan mode of the touch keys in a t9x file, stored as a 32-bit value: one touch pin a key, or
    /// keys coded over several pins.
    /// </summary>
    public enum ScanMode
    {
        /// <summary>
        /// One touch pin a key: the key count equals the touch pin count.
        /// </summary>
        SingleLine = 0,

        /// <summary>
        /// Keys coded over the touch pins in a matrix.
        /// </summary>
        Binary = 1,

        // Names the tools use for the same two modes.
        Normal = SingleLine,
        Auto = SingleLine,
        SINGLE_KEY = SingleLine,
        SYMBOL = SingleLine,
        Matrix = Binary,
    }
}
