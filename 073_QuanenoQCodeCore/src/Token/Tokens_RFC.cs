/*
 * Four strings formed by prefixing "RFC_" to CX, RR, RS and RRL.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_RFC
    {
        public static String CX { get { return "RFC_CX"; } }
        public static String RR { get { return "RFC_RR"; } }
        public static String RS { get { return "RFC_RS"; } }
        public static String RRL { get { return "RFC_RRL"; } }
    }
}
