using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// External is 0 with the label "EX_CKI".
/// </summary>
public enum Timer0SourceType
{
    [Description("EX_CKI")]
    External = 0,

    [Description("I_LRC/E_LXT")]
    Internal = 1,
    // Further values that the tools use.
    EX_CKI0 = 2,
    Ext = 3,
    Fix = 4,
    IRC_4MHz = 5,
    Timer0ClockIsFromRC = 6,
    // Other names of the values above.
    EX_CKI = External,
}
