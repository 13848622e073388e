/*
 * Voltage levels from 1.6V to 3.0V in 0.1V steps, with the display text kept in Description.
 * Unknow is zero, so Lvr16 is 1 and Lvr30 is 15; the number is a position in the list, not a
 * voltage.
 */
using System.ComponentModel;

namespace Quaneno.Mp3Like.Core.Enums
{
    public enum LvrTypes
    {
        [Description("Unknow")]
        Unknow,
        [Description("1.6V")]
        Lvr16,
        [Description("1.7V")]
        Lvr17,
        [Description("1.8V")]
        Lvr18,
        [Description("1.9V")]
        Lvr19,
        [Description("2.0V")]
        Lvr20,
        [Description("2.1V")]
        Lvr21,
        [Description("2.2V")]
        Lvr22,
        [Description("2.3V")]
        Lvr23,
        [Description("2.4V")]
        Lvr24,
        [Description("2.5V")]
        Lvr25,
        [Description("2.6V")]
        Lvr26,
        [Description("2.7V")]
        Lvr27,
        [Description("2.8V")]
        Lvr28,
        [Description("2.9V")]
        Lvr29,
        [Description("3.0V")]
        Lvr30
    }
}
