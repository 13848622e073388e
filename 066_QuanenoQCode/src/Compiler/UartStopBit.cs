namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// UART stop bit
    /// </summary>
    internal enum UartStopBit
    {
        /// <summary>
        /// Member names spell the decimal stop-bit count, for example BIT1_5 for "1.5".
        /// </summary>
        [QcText("1")] BIT1,
        [QcText("1.5")] BIT1_5,
        [QcText("2")] BIT2,
    }
}
