/*
 * One getter, FD, returning the string "FD".
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_FD
    {
        public static String FD { get { return "FD"; } }
    }


}
