/*
 * One getter, RAM_Usage, returning "RAM_Usage" exactly as named.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_RAMUsage
    {
        public static String RAM_Usage { get { return "RAM_Usage"; } }
    }
}
