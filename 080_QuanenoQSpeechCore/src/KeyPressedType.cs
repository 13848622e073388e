/*
 * Seven hold durations in 1.1-second steps; code n means (n+1)×1.1 seconds, so Sec44 is 3 and
 * Sec77 is 6.
 */
using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    public enum KeyPressedType
    {
        [Description("1.1 sec")]
        Sec11 = 0,
        [Description("2.2 sec")]
        Sec22 = 1,
        [Description("3.3 sec")]
        Sec33 = 2,
        [Description("4.4 sec")]
        Sec44 = 3,
        [Description("5.5 sec")]
        Sec55 = 4,
        [Description("6.6 sec")]
        Sec66 = 5,
        [Description("7.7 sec")]
        Sec77 = 6
    }
}
