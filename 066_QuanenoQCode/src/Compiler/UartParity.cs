namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// UART parity
    /// </summary>
    internal enum UartParity
    {
        /// <summary>
        /// The source text of each parity setting.
        /// </summary>
        [QcText("Disable")] DISABLE,
        [QcText("Even")] EVEN,
        [QcText("Odd")] ODD,
        // Names the chip compilers (068-072) and the editor (076) use.
        [QcText("Even")] Even = EVEN,
        [QcText("Disable")] None = DISABLE,
        [QcText("Odd")] Odd = ODD,
    }
}
