namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// QFID mode
    /// </summary>
    internal enum QfidMode
    {
        /// <summary>
        /// ID only
        /// </summary>
        [QcText("id")] ID = 0,
        /// <summary>
        /// ID and input
        /// </summary>
        [QcText("id+input")] ID_INPUT = 1,
        /// <summary>
        /// Unknown
        /// </summary>
        UNKNOWN = -1,
        // Names the chip compilers (068-072) and the editor (076) use.
        Bits16 = 2,
        Bits8 = 3,
        ByCF = 4,
        ByMTP = 5,
        Command = 6,
        LongCarrier = 7,
        ShortCarrier = 8,
    }
}
