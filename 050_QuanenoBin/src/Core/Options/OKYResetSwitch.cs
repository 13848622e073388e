using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum OKYResetSwitch
    {
        [Description("Reset On")]
        ON,
        [Description("Reset Off")]
        OFF
    }
}
