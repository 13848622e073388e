/*
 * Two choices: OKY as 0, and PowerOnPlay as 1, shown as POP.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum PowerOnSentenceType
{
    [Description("OKY")]
    OKY = 0,

    [Description("POP")]
    PowerOnPlay = 1
}
