/*
 * Two read sources, IoPort as 1 and Register as 2; 0, the default value, has no name.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum ReadOutputDataType
{
    [Description("I/O Port")]
    IoPort = 1,

    [Description("Register")]
    Register = 2
}
