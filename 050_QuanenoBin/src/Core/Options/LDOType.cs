using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    /// Explicit values 0 to 2 keep each LDO choice's number fixed.
    /// </summary>
    public enum LDOType
    {
        [Description("Always Enable")]
        Always_Enable =0,
        [Description("Normal Enable, Sleep Disable")]
        Initial_Enable_Sleep_Disable =1,
        [Description("Always Disable")]
        Always_Disable = 2,
        // Further values that the tools use.
        LDO_15V = 3,
        LDO_18V = 4,
        LDO_28V = 5,
        n_enable_s_disable = 6,
        // Other names of the values above.
        always_disable = Always_Disable,
        always_enable = Always_Enable,
    }
}
