using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// The values follow the label order and stop at 2. Anything above Ultra has no label.
/// </summary>
public enum PWMTypes
{
    [Description("Normal")]
    Normal = 0,
    [Description("Large")]
    Large = 1,
    [Description("Ultra")]
    Ultra = 2,

    // The name a check uses for the plain (not enlarged) PWM.
    Disabled = Normal
}
