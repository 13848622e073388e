namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// UART mode
    /// </summary>
    internal enum UartMode
    {
        /// <summary>
        /// Has no QcText, so values come from elsewhere than a text lookup.
        /// </summary>
        DISABLE,
        RX,
        TX,
        RX_TX,
    }
}
