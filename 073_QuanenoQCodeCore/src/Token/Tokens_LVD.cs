/*
 * Four LVD strings. PowerOn returns "PowerOnLVD", with LVD as a suffix, unlike the "LVD_" prefix
 * of the others.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_LVD
    {
        public static String LVD { get { return "LVD"; } }
        public static String Debounce { get { return "LVD_Debounce"; } }
        public static String PowerOn { get { return "PowerOnLVD"; } }
        public static String Selection { get { return "LVD_Selection"; } }
    }
}
