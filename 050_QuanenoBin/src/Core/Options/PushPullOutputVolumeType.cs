/*
 * Output volume steps 0 to 3; the value is a step index, and the percentage appears only in the
 * Description.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum PushPullOutputVolumeType
{
    [Description("50%")]
    P50 = 0,

    [Description("66%")]
    P66 = 1,

    [Description("83%")]
    P83 = 2,

    [Description("100%")]
    P100 = 3
}
