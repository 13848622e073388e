/*
 * Preset (0) and Custom (1) are described; the rest follow implicitly from Auto at 2 to Shift at
 * 10, so CustomRollingCode is 3, a different value from Custom.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core
{
    public enum RollingCodeMode
    {
        [Description("Preset")]
        Preset,
        [Description("Custom")]
        Custom,
        // Further values that the tools use.
        Auto,
        CustomRollingCode,
        Customized,
        Default,
        Increase,
        KeepRollingCode,
        None,
        ProgramCountCounter,
        Shift,
    }
}
