/*
 * Switch returns the bare "Reset", and Pin returns "Reset_Pin".
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_Reset
    {
        public static String Switch { get { return "Reset"; } }
        public static String Pin { get { return "Reset_Pin"; } }
    }
}
