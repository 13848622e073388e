/*
 * Pin connection kinds with explicit values: the three described kinds take 0 to 2, and the
 * undescribed members take 3 to 33, with one value each.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum ConnectType
    {
        [Description("Sink")]
        Sink = 0x00,
        [Description("Constant Sink")]
        Constant_Sink = 0x01,
        [Description("Drive")]
        Drive = 0x02,
        // Further values that the tools use.
        A = 3,
        APP = 4,
        B = 5,
        CMOS = 6,
        Connect_Tone_2 = 7,
        D = 8,
        Digital = 9,
        Disable = 10,
        DoubleTone = 11,
        GND = 12,
        Inverter = 13,
        NFET = 14,
        NONE = 15,
        Non_Connect = 16,
        OD_ON = 17,
        OFF = 18,
        ON = 19,
        OpenDrain = 20,
        Open_Drain_MT = 21,
        Output = 22,
        OutputInverted = 23,
        Pull_low = 24,
        Ray = 25,
        SMT = 26,
        Sequential = 27,
        Sink_Const = 28,
        Source = 29,
        Surround = 30,
        Type_1 = 31,
        VCC = 32,
        Voice = 33,
        // Other names of the values above.
        None = NONE,
        /// <summary>
        /// Each alias shares the value of an earlier member, so Open_Drain and OpenDrain are both
        /// 20 and compare equal; turning 20 back into text may yield either name.
        /// </summary>
        Open_Drain = OpenDrain,
        /// <summary>
        /// _0 and _2 name Sink (0) and Drive (2) by their numbers; None is 15, the same value as
        /// NONE.
        /// </summary>
        _0 = Sink,
        _2 = Drive,
    }
}
