/*
 * Push-pull gain steps. GAIN_MAX to GAIN_MIN take 0 to 3 with percentage text, and UNKNOWN is 4.
 * Tool names follow from 5 to 15 or share an earlier value.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum PushPullGain
    {
        [Description("100%")]
        GAIN_MAX,
        [Description("83%")]
        GAIN_83,
        [Description("66%")]
        GAIN_66,
        [Description("50%")]
        GAIN_MIN,
        /// <summary>
        /// UNKNOWN here is 4, not -1, and default(PushPullGain) is GAIN_MAX.
        /// </summary>
        [Description("N/A")]
        UNKNOWN,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("DB3")]
        DB3 = 5,
        [Description("DB3_HPF")]
        DB3_HPF = 6,
        [Description("DB6")]
        DB6 = 7,
        [Description("DB6_HPF")]
        DB6_HPF = 8,
        /// <summary>
        /// GAIN_100P (9) and GAIN_50P (10) are values of their own, apart from GAIN_MAX (0) and
        /// GAIN_MIN (3), whose text reads 100% and 50%. GAIN_66P and GAIN_83P, by contrast, share 2
        /// and 1. So P100 and V100 give 9, while P66 and V66 give 2.
        /// </summary>
        [Description("GAIN_100P")]
        GAIN_100P = 9,
        [Description("GAIN_50P")]
        GAIN_50P = 10,
        GAIN_66P = GAIN_66,
        GAIN_83P = GAIN_83,
        P100 = GAIN_100P,
        P50 = GAIN_50P,
        P66 = GAIN_66,
        P83 = GAIN_83,
        [Description("Push100u_Pull400u")]
        Push100u_Pull400u = 11,
        [Description("PushPullGain0")]
        PushPullGain0 = 12,
        [Description("PushPullGain1")]
        PushPullGain1 = 13,
        [Description("PushPullGain2")]
        PushPullGain2 = 14,
        [Description("PushPullGain3")]
        PushPullGain3 = 15,
        V100 = GAIN_100P,
        V50 = GAIN_50P,
        V66 = GAIN_66,
        V83 = GAIN_83
    }
}
