/*
 * Normal is 0, and so the default; Vc is 1, labelled VC.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum OpVcType
    {
        [Description("Normaly")]
        Normal,
        [Description("VC")]
        Vc
    }
}
