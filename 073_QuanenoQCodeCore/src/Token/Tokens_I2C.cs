/*
 * Seven I2C setting strings, all prefixed "I2C_". TimeOut and AddressBit return
 * "I2C_Timeout_Check" and "I2C_Address_Bit", which are spelled differently from their names.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_I2C
    {
        public static String Mode { get { return "I2C_Mode"; } }
        public static String TimeOut { get { return "I2C_Timeout_Check"; } }
        public static String Address { get { return "I2C_Address"; } }
        public static String AddressBit { get { return "I2C_Address_Bit"; } }
        public static String Speed { get { return "I2C_Speed"; } }
        public static String Data { get { return "I2C_Data"; } }
        public static String Clock { get { return "I2C_Clock"; } }
    }


}
