/*
 * ON is 0, so an unset value means Reset On; OFF is 1, and the undescribed members follow
 * implicitly from Disable at 2 to Yes at 21.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum OKYResetSwitch
    {
        [Description("Reset On")]
        ON,
        [Description("Reset Off")]
        OFF,
        // Further values that the tools use.
        Disable,
        EL,
        Effective,
        Enable,
        ExOR,
        Hold,
        IO1,
        MCU_Reset,
        NoReset,
        OKY1_OKY5_Off,
        OKYHoldOff,
        OKY_O3,
        OKY_Reset,
        Output,
        RESET_ENABLED,
        R_Begin,
        Reset,
        Setting_0,
        Type_1,
        Yes,
        // Other names of the values above.
        Off = OFF,
        On = ON,
        /// <summary>
        /// _1 names OFF because OFF is 1; Off and On are aliases as well, so On == ON holds.
        /// </summary>
        _1 = OFF,
    }
}
