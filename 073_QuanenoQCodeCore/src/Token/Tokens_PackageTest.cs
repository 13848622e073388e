/*
 * Three strings sharing "Package_Test": Mode returns the bare stem, and Input and Output add
 * suffixes.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_PackageTest
    {
        public static String Mode { get { return "Package_Test"; } }
        public static String Input { get { return "Package_Test_Input"; } }
        public static String Output { get { return "Package_Test_Output"; } }
    }
}
