/*
 * Holds the WaveID keyword and its CommandCount variant as static strings.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_WaveID
    {
        public static String ID { get { return "WaveID"; } }
        public static String CommandCount { get { return "WaveID_CommandCount"; } }
    }
}
