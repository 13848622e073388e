/*
 * Two choices: Qio2nd as 0, shown as 2nd QIO, and Scale as 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum ScQioType
{
    [Description("2nd QIO")]
    Qio2nd = 0,

    [Description("Scale")]
    Scale = 1
}
