/*
 * Two time bases: T12 as 0, shown as 1/2, and Normal as 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum TimeBaseType
{
    [Description("1/2")]
    T12 = 0,

    [Description("Normal")]
    Normal = 1
}
