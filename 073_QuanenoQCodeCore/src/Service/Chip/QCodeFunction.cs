/*
 * Describes chip functions as single bits in a ulong flags enum, where None is zero. Features are
 * combined with bitwise OR and tested by masking or HasFlag. A ulong leaves room for up to 64
 * bits.
 */
using System;
using System.ComponentModel;

namespace Quaneno.QCode.Core.Service.Chip
{
	/// <summary>
	/// Describes the QCodeFunction enumeration.
	/// </summary>
    [DefaultValue(QCodeFunction.None)]
    [Flags()]
    public enum QCodeFunction : ulong {
        None = 0x0000000000000000,
        ALDO = 0x0000000000000001,
        Debugger = 0x0000000000000004,
        MatrixOutputGND = 0x0000000000000008,
        RAM = 0x0000000000000010,
        RCT_TIMER = 0x0000000000000020,
        SpiLikeModeActiveLevel = 0x0000000000000040,
        TouchKey = 0x0000000000000080,
        UDR = 0x0000000000000100,
        XIP = 0x0000000000000200,
        IR_Wakeup_SW = 0x0000000000000400,
        IR_Wakeup_HW = 0x0000000000000800,
        Clock_48MHz = 0x0000000000001000,
        StandbyMode = 0x0000000000002000,
        OnlyReleasePC2 = 0x0000000000004000,
        OnlyReleasePC3 = 0x0000000000008000,
        Enable_M103 = 0x0000000000010000,
        SPI0_VDD = 0x0000000000020000,
        OnWideTimer = 0x0000000000040000,
        USB = 0x0000000000080000,
        NX1EF_I2CCLK = 0x0000000000100000,
        NX1EF_I2CDA = 0x0000000000200000,

        /// <summary>
        /// From here through TOUCH_KEY, each member is an alias equal to an earlier member.
        /// </summary>
        High_Clock_48MHz = Clock_48MHz,
        /// <summary>
        /// IR_WAKEUP is 0x0C00, both wakeup bits together. HasFlag(IR_WAKEUP) is true only when SW
        /// and HW are both set, while (value &amp; IR_WAKEUP) != 0 is true when either one is set.
        /// </summary>
        IR_WAKEUP = IR_Wakeup_SW | IR_Wakeup_HW,
        IR_WAKEUP_HW = IR_Wakeup_HW,
        RELEASABLE_PC2 = OnlyReleasePC2,
        RELEASABLE_PC3 = OnlyReleasePC3,
        SPILIKEMODE_FUNCTION = SpiLikeModeActiveLevel,
        Sleep_Range_2 = StandbyMode,
        TOUCH_KEY = TouchKey,
        /// <summary>
        /// New bits resume here, continuing upward from 0x00400000.
        /// </summary>
        RPTT = 0x0000000000400000,
        PowerDetect = 0x0000000000800000,
        SPIProgramCodes1 = 0x0000000001000000,
        Timer = 0x0000000002000000,
        USB_PDisk = 0x0000000004000000,
    }
}
