/*
 * Defines build outcome codes and the two address widths; each width's value equals its bit count.
 */
using System.ComponentModel;

namespace Quaneno.QCode.Core.Project
{
    public enum BuildResultCode
    {
        Success,
        Error,
        Warning
    }

    [DefaultValue(AddressMode.Bit7)]
    public enum AddressMode
    {
        [Description("7 bits")]
        Bit7 = 7,
        [Description("10 bits")]
        Bit10 = 10
    }
}
