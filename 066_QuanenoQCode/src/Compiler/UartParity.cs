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
    }
}
