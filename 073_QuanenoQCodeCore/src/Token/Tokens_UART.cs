/*
 * Supplies the UART configuration keywords as static read-only string properties, each returning
 * the same literal on every call.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    /// <summary>
    /// UART keywords, all written with the UART_ prefix.
    /// </summary>
    public class Tokens_UART
    {
        /// <summary>
        /// The property names drop the prefix, but the keyword text always keeps it.
        /// </summary>
        public static String Mode { get { return "UART_Mode"; } }
        public static String TX { get { return "UART_TX"; } }
        public static String RX { get { return "UART_RX"; } }
        public static String BaudRate { get { return "UART_BaudRate"; } }
        public static String Parity { get { return "UART_Parity"; } }
        public static String Check_Stop { get { return "UART_Check_Stop"; } }
        public static String Timer { get { return "UART_Timer"; } }
        public static String DataLength { get { return "UART_DataLength"; } }
        public static String StopBit { get { return "UART_StopBit"; } }
    }
}
