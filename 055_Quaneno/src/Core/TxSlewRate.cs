/*
 * Slew-rate choices take 0 to 3 with Normal at 0, so default(TxSlewRate) is Normal. UNKNOWN is -1.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum TxSlewRate
    {
        [Description("Normal")]
        Normal,
        [Description("1.2 x normal slew rate")]
        Normal_X_1_2,
        [Description("0.5 x normal slew rate")]
        Normal_X_0_5,
        [Description("No slew rate")]
        No_Slew_Rate,
        [Description("Not set")]
        UNKNOWN = -1
    }
}
