/*
 * Lists oscillator choices: 0 to 6 carry Description texts, 7 to 16 are bare values, and EXT and
 * Ehxt are aliases of E_XT and E_HXT.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum OscillatorType
{
    [Description("INT")]
    INT = 0,

    [Description("INT+EXT")]
    INT_EXT = 1,

    [Description("I_HRC")]
    I_HRC = 2,

    [Description("E_HXT")]
    E_HXT = 3,

    [Description("E_XT")]
    E_XT = 4,

    [Description("I_LRC")]
    I_LRC = 5,

    [Description("E_LXT")]
    E_LXT = 6,
    // Further values that the tools use.
    Crystal = 7,
    Dual = 8,
    Ecs = 9,
    External_Crystal = 10,
    External_mode = 11,
    Hxt = 12,
    IRC_4MHz = 13,
    LVR_EXT = 14,
    RCType12_25T_High = 15,
    RCType40_36T_High = 16,
    // Other names of the values above.
    EXT = E_XT,
    /// <summary>
    /// Ehxt is not Hxt, which is its own value, 12.
    /// </summary>
    Ehxt = E_HXT,
}
