/*
 * No_Off is 0 and Pull_Off is 1; each label repeats its name.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum DcPathType
    {
        [Description("No_Off")]
        No_Off,
        [Description("Pull_Off")]
        Pull_Off
    }
}
