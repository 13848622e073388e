/*
 * Lvrn is 0 with the label PONB_LVRN, and Vss is 1 with PONB_VSS; an unset value means Lvrn.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum Busy1GatingType
    {
        [Description("PONB_LVRN")]
        Lvrn,
        [Description("PONB_VSS")]
        Vss
    }
}
