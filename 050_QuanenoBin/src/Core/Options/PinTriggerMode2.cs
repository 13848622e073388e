using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// The labels are single letters, "U" for Unhold and "H" for Hold.
/// </summary>
public enum PinTriggerMode2
{
    [Description("U")]
    Unhold = 0,

    [Description("H")]
    Hold = 1
}
