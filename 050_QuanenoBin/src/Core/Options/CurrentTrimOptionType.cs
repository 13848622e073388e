/*
 * Fuse is 0 and Register is 1, so an unset field means Fuse.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum CurrentTrimOptionType
    {
        [Description("Fuse")]
        Fuse = 0x00,
        [Description("Register")]
        Register = 0x01,
    }
}
