/*
 * Holds the Random keyword as a static read-only string property.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_Random
    {
        public static String Random { get { return "Random"; } }
    }
}
