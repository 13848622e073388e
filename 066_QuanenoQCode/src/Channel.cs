/*
 * Lists channel numbers 0 to 16, each tagged with a QcText string of the form "chN", then SIG_0 to
 * SIG_2 at 17 to 19, then extra names that reuse values already declared.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    internal enum Channel
    {
        // コードで使用しない
        NoChannel = -1,

        [QcText("ch0")]
        Channel0 = 0,
        [QcText("ch1")]
        Channel1 = 1,
        [QcText("ch2")]
        Channel2 = 2,
        [QcText("ch3")]
        Channel3 = 3,
        [QcText("ch4")]
        Channel4 = 4,
        [QcText("ch5")]
        Channel5 = 5,
        [QcText("ch6")]
        Channel6 = 6,
        [QcText("ch7")]
        Channel7 = 7,
        [QcText("ch8")]
        Channel8 = 8,
        [QcText("ch9")]
        Channel9 = 9,
        [QcText("ch10")]
        Channel10 = 10,
        [QcText("ch11")]
        Channel11 = 11,
        [QcText("ch12")]
        Channel12 = 12,
        [QcText("ch13")]
        Channel13 = 13,
        [QcText("ch14")]
        Channel14 = 14,
        [QcText("ch15")]
        Channel15 = 15,
        [QcText("ch16")]
        Channel16 = 16,
        // Names the chip compilers (068-072) and the editor (076) use.
        SIG_0 = 17,
        SIG_1 = 18,
        SIG_2 = 19,
        /// <summary>
        /// Ch0 to Ch3 hold the same values and QcText as Channel0 to Channel3, so they compare
        /// equal to them, and ToString on such a value may return either name.
        /// </summary>
        [QcText("ch0")] Ch0 = Channel0,
        [QcText("ch1")] Ch1 = Channel1,
        [QcText("ch2")] Ch2 = Channel2,
        [QcText("ch3")] Ch3 = Channel3,
        /// <summary>
        /// UNKNOWN equals NoChannel (-1), which lies outside the 0 to 19 range of the other
        /// members.
        /// </summary>
        UNKNOWN = NoChannel,
    }
}
