/*
 * Two scan modes: Custom as 0, the default, and Preset as 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum ScanModeType
{
    [Description("Custom")]
    Custom = 0,

    [Description("Preset")]
    Preset = 1
}
