/*
 * Two fixed strings, "Comparator" and "Comparator_Counter", the second built on the first.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_Comparator
    {
        public static String Comparator { get { return "Comparator"; } }
        public static String Counter { get { return "Comparator_Counter"; } }

    }


}
