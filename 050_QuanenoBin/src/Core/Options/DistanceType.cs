/*
 * Each value equals its centimetres, so CM15 is 15; no member is 0, the default.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum DistanceType
    {
        [Description("5 cm")]
        CM5 = 5,
        [Description("10 cm")]
        CM10 = 10,
        [Description("15 cm")]
        CM15 = 15,
        [Description("20 cm")]
        CM20 = 20,
    }
}
