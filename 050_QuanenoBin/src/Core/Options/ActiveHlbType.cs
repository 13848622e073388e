/*
 * Names two settings, ACTL as 0 and ACTH as 1; each label repeats its member name.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum ActiveHlbType
    {
        [Description("ACTL")]
        ACTL,
        [Description("ACTH")]
        ACTH
    }
}
