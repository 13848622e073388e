/*
 * Pin connection kinds as integers: UNKNOWN is -1, SINK is 1, DRIVE is 2, and further kinds run
 * from 3 to 0xB. No member is 0, so default(PinConnectType) is an unnamed value, not UNKNOWN.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum PinConnectType
    {
        [Description("not set")]
        UNKNOWN = -1,
        [Description("sink")]
        SINK = 0x0001,
        [Description("drive")]
        DRIVE = 0x0002,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("CONNECT")]
        CONNECT = 0x3,
        [Description("DISCONNECT")]
        DISCONNECT = 0x4,
        /// <summary>
        /// Drive, None and Sink share the values of DRIVE, NONE and SINK, but none of them carries
        /// a Description of its own.
        /// </summary>
        Drive = DRIVE,
        [Description("Model1")]
        Model1 = 0x5,
        [Description("Model2")]
        Model2 = 0x6,
        [Description("Mos")]
        Mos = 0x7,
        [Description("NONE")]
        NONE = 0x8,
        None = NONE,
        [Description("OUTPUT")]
        OUTPUT = 0x9,
        [Description("PULLHIGH")]
        PULLHIGH = 0xA,
        [Description("PushPullRes")]
        PushPullRes = 0xB,
        Sink = SINK
    }
}
