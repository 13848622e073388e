/*
 * Multipliers whose value is the factor itself: X1 is 1, X4 is 4.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum TimesType
{
    [Description("X1")]
    X1 = 1,

    [Description("X2")]
    X2 = 2,

    [Description("X4")]
    X4 = 4
}
