/*
 * Gp is 0, labelled GP and the default; Oppl is 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum OpplType
    {
        [Description("GP")]
        Gp,
        [Description("OPPL")]
        Oppl,
    }
}
