using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// The labels are single letters, "R" for Retrigger and "I" for Irretrigger.
/// </summary>
public enum PinTriggerMode3
{
    [Description("R")]
    Retrigger = 0,

    [Description("I")]
    Irretrigger = 1
}
