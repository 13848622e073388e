/*
 * Times is 0 with the label BY_TIMES, and Fix is 1 with BY_FIX; an unset value means Times.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum CalTimesSelType
    {
        [Description("BY_TIMES")]
        Times,
        [Description("BY_FIX")]
        Fix
    }
}
