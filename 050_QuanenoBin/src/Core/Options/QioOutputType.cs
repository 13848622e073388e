/*
 * Two QIO output choices: BH as 0 and BL as 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum QioOutputType
{
    [Description("BH")]
    BH = 0,

    [Description("BL")]
    BL = 1
}
