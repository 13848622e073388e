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
    OPEN = Disabled,
    // Further values that the tools use.
    A = 3,
    Auto = 4,
    B = 5,
    DELAY = 6,
    EDGE_DETECTION = 7,
    Enable_AutoEnableInSlow = 8,
    FUNCTION = 9,
    High = 10,
    Inhibit = 11,
    Internal = 12,
    Low = 13,
    MelodyStep = 14,
    MotorRunning = 15,
    NON = 16,
    No = 17,
    NoOption = 18,
    Normal = 19,
    NotEqual = 20,
    Option1 = 21,
    OutputPin = 22,
    Pull = 23,
    PulseKey = 24,
    SINGLE_UP_EDGE_TRIGGER = 25,
    SWITCH_DISABLE = 26,
    SWITCH_ENABLED = 27,
    Sw2M = 28,
    Switch0 = 29,
    T0 = 30,
    T1 = 31,
    USE = 32,
    Unknown = 33,
    Unused = 34,
    Used = 35,
    Yes = 36,
    // Other names of the values above.
    Close = Enabled,
    Open = Disabled,
    _0 = Enabled,
    _1 = Disabled,
}
