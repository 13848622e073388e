/*
 * Two touch key detection modes: MultiKey as 0 and SingleKey as 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum TouchKeyDetectionType
{
    [Description("Multi-Key")]
    MultiKey = 0,

    [Description("Single-Key")]
    SingleKey = 1
}
