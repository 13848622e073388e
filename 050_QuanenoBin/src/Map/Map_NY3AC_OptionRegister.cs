/*
 * Builds the chip-wide option table for NY3AC in the same form as the NY3AB table, with every
 * entry assigned in the constructor. PowerOnLoop moves to 8451 at 0x05 and reads with normal
 * polarity. An AntiNoise switch at 8463 takes the place of the PWM integer. Voltage, PowerOnPlay,
 * InternalFrequency, PlaySpeedFast, LvrLevel and PWMAntiNoise keep the same maps and numbers as in
 * NY3AB.
 */
namespace Quaneno.Bin.Map
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using System.Collections.Generic;

    internal class Map_NY3AC_OptionRegister : BaseOptionRegister
    {
        internal Map_NY3AC_OptionRegister()
        {
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V30, new Dictionary<int, VoltageType>
            {
                [0b_00110000] = VoltageType.V30,
                [0b_01000101] = VoltageType.V45
            }, 8704, 0x00, 8);

            // A set bit means Enabled here. Together with PowerOnPlay at 0x04 and the 4-bit
            // InternalFrequency at 0x00, this fills 8451 from 0x00 through 0x05.
            this[OptionItem.PowerOnLoop] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0b_0] = SwitchType.Disabled,
                [0b_1] = SwitchType.Enabled
            }, 8451, 0x05, 1);

            this[OptionItem.PowerOnPlay] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0b_0] = SwitchType.Disabled,
                [0b_1] = SwitchType.Enabled
            }, 8451, 0x04, 1);

            this[OptionItem.InternalFrequency] = new IntRegister(8451, 0x00, 4);

            // This is the only entry at 8463. Its default Disabled matches the cleared bit.
            this[OptionItem.AntiNoise] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0b_0] = SwitchType.Disabled,
                [0b_1] = SwitchType.Enabled
            }, 8463, 0x00, 1);

            this[OptionItem.PlaySpeedFast] = new Register<PlaySpeedFastType>(PlaySpeedFastType.Normal, new Dictionary<int, PlaySpeedFastType>
            {
                [0b_0] = PlaySpeedFastType.Normal,
                [0b_1] = PlaySpeedFastType.Fast
            }, 8462, 0x06, 1);

            // As in NY3AB, the raw patterns 0b000 and 0b110 find no entry in this map.
            this[OptionItem.LvrLevel] = new Register<VoltageType>(VoltageType.V18, new Dictionary<int, VoltageType>
            {
                [0b_111] = VoltageType.V18,
                [0b_001] = VoltageType.V17,
                [0b_010] = VoltageType.V16,
                [0b_011] = VoltageType.V15,
                [0b_100] = VoltageType.V14,
                [0b_101] = VoltageType.V13
            }, 8708, 0x00, 3);

            this[OptionItem.PWMAntiNoise] = new Register<Decibel>(Decibel.Positive0DB, new Dictionary<int, Decibel>
            {
                [0b_11] = Decibel.Positive0DB,
                [0b_01] = Decibel.Negative3DB,
                [0b_10] = Decibel.Negative6DB
            }, 8708, 0x03, 2);
        }
    }
}
