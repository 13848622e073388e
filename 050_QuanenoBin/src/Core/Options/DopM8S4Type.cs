/*
 * Reset8 is 0, and so the default; M8S4 is 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum DopM8S4Type
    {
        [Description("Reset8")]
        Reset8,
        [Description("M8S4")]
        M8S4
    }
}
