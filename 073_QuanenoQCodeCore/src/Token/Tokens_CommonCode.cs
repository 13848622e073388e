/*
 * Four common-code strings: a code entry and a "Ref_Bin" entry each for OTP and ROM, all prefixed
 * "Common_".
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_CommonCode
    {
        public static String OTP_Code { get { return "Common_OTP_Code"; } }
        public static String OTP_BIN { get { return "Common_OTP_Ref_Bin"; } }
        public static String ROM_Code { get { return "Common_ROM_Code"; } }
        public static String ROM_BIN { get { return "Common_ROM_Ref_Bin"; } }
    }


}
