using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// The member names reuse the PinType names, but the values differ. For example, IO1 is 2 here.
/// </summary>
public enum StepTableType
{
    [Description("OKY Step Table")]
    OKY1 = 0,

    [Description("OKY2 Step Table")]
    OKY2 = 1,

    [Description("IO1 Step Table")]
    IO1 = 2
}
