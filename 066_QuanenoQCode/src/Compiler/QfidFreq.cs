namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// QFID frequency
    /// </summary>
    internal enum QfidFreq
    {
        /// <summary>
        /// 125kHz
        /// </summary>
        [QcText("125kHz")] FREQ_125KHZ,
        /// <summary>
        /// 530kHz
        /// </summary>
        [QcText("530kHz")] FREQ_530KHZ,
        /// <summary>
        /// Disable
        /// </summary>
        [QcText("Disable")] DISABLE,
        // Names the chip compilers (068-072) and the editor (076) use.
        UnSet,
    }
}
