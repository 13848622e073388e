/*
 * POL_Loop is 0, and so the default; Normal is 1, labelled NORMAL.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum DpolLoopType
    {
        [Description("POL_Loop")]
        POL_Loop,
        [Description("NORMAL")]
        Normal,
    }
}
