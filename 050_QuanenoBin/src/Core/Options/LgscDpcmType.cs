/*
 * Dpcm is 0, and Dpcm_Logscale is 1 with the label Dpcm + Logscale.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum LgscDpcmType
    {
        [Description("Dpcm Only")]
        Dpcm,
        [Description("Dpcm + Logscale")]
        Dpcm_Logscale
    }
}
