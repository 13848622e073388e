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
        // Names the chip compilers (068-072) and the editor (076) use.
        Disable = DISABLE,
        Disabled = DISABLE,
        DuplexFull = RX_TX,
        Receive = RX,
        Rx = RX,
        RxD = RX,
        Transmit = TX,
        Tx = TX,
        TxD = TX,
    }
}
