/*
 * Series values; each description drops the trailing B, so NY3CB is shown as NY3C.
 */
using System.ComponentModel;

namespace Quaneno.Mp3Like.Core.Enums
{
    public enum NY3ChipSeries
    {
        UnKnow,
        [Description("NY3C")] NY3CB,
        [Description("NY3D")] NY3DB
    }
}
