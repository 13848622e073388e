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
    Disabled = 1
}
