/*
 * One getter returning "InterruptService", identical to its name.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_InterruptService
    {
        public static String InterruptService { get { return "InterruptService"; } }
    }


}
