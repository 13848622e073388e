/*
 * Three ISP strings: Mode returns the bare "ISP", and SPI_Falsh_Size returns "ISP_FlashSize".
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_ISP
    {
        public static String Mode { get { return "ISP"; } }
        public static String UART_Baudrate { get { return "ISP_UART_Baudrate"; } }
        public static String SPI_Falsh_Size { get { return "ISP_FlashSize"; } }
    }


}
