/*
 * Two choices: Different as 0, shown as DIFF/2, and SENS as 1, shown as SENS-1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum SensOptType
{
    [Description("DIFF/2")]
    Different = 0,
    [Description("SENS-1")]
    SENS = 1
}
