/*
 * Lists trim steps from +10% to -10% in 1% steps, with TA members at or above zero and TS members
 * below it; each Description holds the percent text.
 */
using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    public enum Trim
    {
        [Description("+10%")]
        TA10,
        [Description("+9%")]
        TA9,
        [Description("+8%")]
        TA8,
        [Description("+7%")]
        TA7,
        [Description("+6%")]
        TA6,
        [Description("+5%")]
        TA5,
        [Description("+4%")]
        TA4,
        [Description("+3%")]
        TA3,
        [Description("+2%")]
        TA2,
        [Description("+1%")]
        TA1,
        /// <summary>
        /// Values run downward from TA10 at 0, so the value equals 10 minus the percent: TA0 is 10,
        /// and TS3, for -3%, is 13.
        /// </summary>
        [Description("+0%")]
        TA0,
        [Description("-1%")]
        TS1,
        [Description("-2%")]
        TS2,
        [Description("-3%")]
        TS3,
        [Description("-4%")]
        TS4,
        [Description("-5%")]
        TS5,
        [Description("-6%")]
        TS6,
        [Description("-7%")]
        TS7,
        [Description("-8%")]
        TS8,
        [Description("-9%")]
        TS9,
        [Description("-10%")]
        TS10,
    }
}
