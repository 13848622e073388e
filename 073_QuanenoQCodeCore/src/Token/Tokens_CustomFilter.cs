/*
 * Single getter: Audio_Filter returns "Custom_Filter", not its name.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_CustomFilter
    {
        public static String Audio_Filter { get { return "Custom_Filter"; } }
    }
}
