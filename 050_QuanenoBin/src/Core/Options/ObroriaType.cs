/*
 * MORE is 0, and so the default; BASE is 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum ObroriaType
    {
        [Description("MORE")]
        MORE,
        [Description("BASE")]
        BASE
    }
}
