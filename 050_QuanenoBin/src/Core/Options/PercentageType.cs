/*
 * Lists percentage choices whose value is the percent itself, C25 being 25 for 25%; the PC_ names
 * are aliases of four of them.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum PercentageType
{
    [Description("0%")]
    C00 = 0,

    [Description("25%")]
    C25 = 25,

    [Description("30%")]
    C30 = 30,

    [Description("33%")]
    C33 = 33,

    [Description("50%")]
    C50 = 50,

    [Description("80%")]
    C80 = 80,

    [Description("83%")]
    C83 = 83,

    [Description("100%")]
    C100 = 100,
    // Other names of the values above.
    PC_100 = C100,
    /// <summary>
    /// No PC_ alias exists for 0, 25, 30 or 80.
    /// </summary>
    PC_33 = C33,
    PC_50 = C50,
    PC_83 = C83,
}
