using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// Enabled is 0 and Disabled is 1, so an unset value reads as Enabled.
/// </summary>
public enum SwitchType
{
    [Description("Enable")]
    Enabled = 0,

    [Description("Disable")]
    Disabled = 1,

    /// <summary>Neither state: no switch is set.</summary>
    [Description("None")]
    None = 2,

    // Other names that the readers and option maps use for the two states.
    On = Enabled,
    ON = Enabled,
    Enable = Enabled,
    ENABLE = Enabled,
    CLOSE = Enabled,
    Self = Enabled,
    Off = Disabled,
    OFF = Disabled,
    Disable = Disabled,
    DISABLE = Disabled,
    OPEN = Disabled
}
