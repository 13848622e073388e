using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// The labels repeat the member names. StartupClockType and Timer0SourceType group these same names
/// into high and low sets.
/// </summary>
public enum OscillatorType
{
    /// <summary>
    /// Zero is INT, so an unset OscillatorType reads as INT.
    /// </summary>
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
    E_LXT = 6
}
