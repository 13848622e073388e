/*
 * Four settings numbered 0 to 3: the last two add Halt mode Off, to register control at 2 and to
 * operation mode on at 3.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum LvrSettingType
    {
        [Description("Register Control")]
        RegisterControl,
        [Description("Always On")]
        AlwaysOn,
        [Description("Register Control + Halt mode Off")]
        RegisterControlHaltModeOff,
        [Description("Operation mode On + Halt mode Off")]
        OperationModeOnHaltModeOff
    }
}
