/*
 * Eight options numbered 0 to 7, where OPTab is 2a + b; for example, OPT21 is 5 and OPT31 is 7.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum OptType
    {
        [Description("OPT00")]
        OPT00,
        [Description("OPT01")]
        OPT01,
        [Description("OPT10")]
        OPT10,
        [Description("OPT11")]
        OPT11,
        [Description("OPT20")]
        OPT20,
        [Description("OPT21")]
        OPT21,
        [Description("OPT30")]
        OPT30,
        [Description("OPT31")]
        OPT31
    }
}
