/*
 * Input, matrix, touch and pin-release setting strings. Most values equal their property names.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_IO
    {
        public static String Directkey_Queue_Length { get { return "Directkey_Queue_Length"; } }
        public static String Input_Resistor { get { return "Input_Resistor"; } }
        public static String Input_Voltage { get { return "Input_Voltage"; } }
        public static String Matrix { get { return "Matrix"; } }
        public static String Matrixkey_Queue_Length { get { return "Matrixkey_Queue_Length"; } }
        public static String Release_PC0_PC3 { get { return "Release_PC0_PC3"; } }
        public static String Release_PD0_PD1 { get { return "Release_PD0_PD1"; } }
        /// <summary>
        /// Returns "Set_as_GPIO" with a lowercase "as", so a case-sensitive comparison against the
        /// property name's spelling would not match.
        /// </summary>
        public static String Set_As_GPIO { get { return "Set_as_GPIO"; } }
        public static String TouchGroup { get { return "TouchGroup"; } }
        public static String TouchKey { get { return "TouchKey"; } }
    }


}
