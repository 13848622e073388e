/*
 * V1, V2, V3 and VLCD take 0 to 3 in order; each label repeats its name.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum LcdChargePumpType
    {
        [Description("V1")]
        V1,
        [Description("V2")]
        V2,
        [Description("V3")]
        V3,
        [Description("VLCD")]
        VLCD,
    }
}
