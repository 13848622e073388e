/*
 * Level4_Scale is 0, and so the default; Level6_Scale is 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum LevelScaleType
    {
        [Description("4-level scale")]
        Level4_Scale,
        [Description("6-level scale")]
        Level6_Scale
    }
}
