using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// The labels are single letters, "E" for Edge and "L" for Level.
/// </summary>
public enum PinTriggerMode1
{
    [Description("E")]
    Edge = 0,

    [Description("L")]
    Level = 1
}
