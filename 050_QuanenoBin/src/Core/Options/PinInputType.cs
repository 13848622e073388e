using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// The values are not grouped by kind. CDS and plain resistor variants are spread out, and 17 to 22
/// were placed after Disabled.
/// </summary>
public enum PinInputType
{
    [Description("CDS")]
    CDS = 0,

    [Description("CDS + 300K")]
    CDS_K300 = 1,

    [Description("CDS + 1M")]
    CDS_M1 = 2,

    [Description("CDS + 1.5M")]
    CDS_M15 = 3,

    [Description("Floating")]
    Floating = 4,

    /// <summary>
    /// The name M15 stands for the "1.5M" label, not 15M. In the same way, CDS_M15 means "CDS +
    /// 1.5M".
    /// </summary>
    [Description("1M")]
    M1 = 5,

    [Description("1.5M")]
    M15 = 6,

    [Description("300K")]
    K300 = 7,

    [Description("IR")]
    IR = 8,

    [Description("Weak Pull-High")]
    WeakPullHigh = 9,

    [Description("Strong Pull-High")]
    StrongPullHigh = 10,

    [Description("Pull-High")]
    PullHigh = 11,

    [Description("Open-Drain")]
    OpenDrain = 12,

    [Description("Weak Pull-Low")]
    WeakPullLow = 13,

    [Description("Strong Pull-Low")]
    StrongPullLow = 14,

    [Description("Pull-Low")]
    PullLow = 15,

    [Description("Disable")]
    Disabled = 16,

    /// <summary>
    /// CDS_K380 through RegisterControl sit after Disabled = 16. Renumbering any of them changes
    /// every stored value that follows.
    /// </summary>
    [Description("CDS + 380K")]
    CDS_K380 = 17,

    [Description("380K")]
    K380 = 18,

    [Description("CDS + 330K")]
    CDS_K330 = 19,

    [Description("330K")]
    K330 = 20,

    [Description("High-Level Hold + 1M")]
    HighLevelHold_M1 = 21,

    [Description("Register Control")]
    RegisterControl = 22
}
