/*
 * Three file-setting strings, one each for SPI0, SPI1 and UDR, each equal to its property name.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_Memory
    {
        public static String SPI0_File { get { return "SPI0_File"; } }
        public static String SPI1_File { get { return "SPI1_File"; } }
        public static String UDR_File { get { return "UDR_File"; } }
    }
}
