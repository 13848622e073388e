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
}
