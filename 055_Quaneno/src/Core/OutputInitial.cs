/*
 * Names initial output states. HIGH, LOW and UNKNWON take 0, 1 and 2 and carry display text. Every
 * later name either shares one of those three values or holds its own value from 3 to 20.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum OutputInitial
    {
        [Description("high")]
        HIGH,
        [Description("low")]
        LOW,
        [Description("-")]
        UNKNWON,
        Undefined = UNKNWON,

        // Names the tools use: one that respells or restates a member above shares its value.
        DEFAULT = 3,
        Disable = 4,
        Enable = 5,
        Floating = 6,
        H = 7,
        HIGH_LEVEL = 8,
        HiZ = 9,
        /// <summary>
        /// C# names are case-sensitive, so High, high and HIGH are three names for 0, just as Low,
        /// low and LOW are three names for 1.
        /// </summary>
        High = HIGH,
        INIT_STATE_ACTIVE = 10,
        INIT_STATE_STANDBY = 11,
        L = 12,
        LEVEL_H = 13,
        LEVEL_L = 14,
        LOW_LEVEL = 15,
        Lo = 16,
        Low = LOW,
        NoOutput = 17,
        ON = 18,
        ResetALow = 19,
        SetALow = 20,
        Unknown = UNKNWON,
        high = HIGH,
        low = LOW
    }
}
