/*
 * RegisterControl is 0, and so the default; AlwaysOff is 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum FunctionSettingType
    {
        [Description("Register Control")]
        RegisterControl,
        [Description("Always Off")]
        AlwaysOff
    }
}
