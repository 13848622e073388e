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
        Always_Disable = 2
    }
}
