/*
 * Two choices: RC as 0, which is also the default, and Disable as 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;


public enum RandomRcType
{
    [Description("RC")]
    RC = 0,

    [Description("Disable")]
    Disable = 1
}
