/*
 * IR code formats: UNKNOWN is explicitly -1, so the default value 0 is NEC6122_0, not UNKNOWN, and
 * every other member counts up from there.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum IRSelectedCode
    {
        [Description("UNKNOWN")]
        UNKNOWN = -1,
        /// <summary>
        /// The sixteen members lettered a to p in their labels take 0 to 15 in order, so a letter's
        /// place in the alphabet is one more than its value; for example, LX0773 (k) is 10.
        /// </summary>
        [Description("NEC6122_0 (a)")]
        NEC6122_0,
        [Description("NEC6122_1 (b)")]
        NEC6122_1,
        [Description("NEC6122_2 (c)")]
        NEC6122_2,
        [Description("NEC6122_3 (d)")]
        NEC6122_3,
        [Description("NEC6122_4 (e)")]
        NEC6122_4,
        [Description("NEC6122_5 (f)")]
        NEC6122_5,
        [Description("NEC6122_6 (g)")]
        NEC6122_6,
        [Description("NEC6122_7 (h)")]
        NEC6122_7,
        [Description("NEC6122_8 (i)")]
        NEC6122_8,
        [Description("NEC6122_9 (j)")]
        NEC6122_9,
        [Description("LX0773 (k)")]
        LX0773,
        [Description("LC7461 (l)")]
        LC7461,
        [Description("TC9028 (m)")]
        TC9028,
        [Description("M50560P (n)")]
        M50560P,
        [Description("SAA3010 (o)")]
        SAA3010,
        [Description("SAA8521 (p)")]
        SAA8521,
        /// <summary>
        /// RC5 and RC6 have no letter and take 16 and 17; AIsBc is set explicitly to 18, the next
        /// free value.
        /// </summary>
        [Description("RC5")]
        RC5,
        [Description("RC6")]
        RC6,
        // Further values that the tools use.
        AIsBc = 18,
    }
}
