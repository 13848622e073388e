/*
 * Normal is 0, and so the default; Large is 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum IrCurrentType
    {
        [Description("Normal")]
        Normal,
        [Description("Large")]
        Large
    }
}
