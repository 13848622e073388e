/*
 * Binds each chip-wide OptionItem for NY3AB to a register descriptor, all in the constructor, so
 * the table is full once it is created. Each Register takes a default, a map from raw bit patterns
 * to enum values, and three numbers. In every Register here the last number equals the bit width
 * of the map's keys, as 8 does for the 8-bit Voltage patterns.
 */
namespace Quaneno.Bin.Map
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using System.Collections.Generic;

    internal class Map_NY3AB_OptionRegister : BaseOptionRegister
    {
        internal Map_NY3AB_OptionRegister()
        {
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V30, new Dictionary<int, VoltageType>
            {
                [0b_00110000] = VoltageType.V30,
                [0b_01000101] = VoltageType.V45
            }, 8704, 0x00, 8);

            // Polarity is inverted here: a cleared bit reads as Enabled and a set bit as Disabled,
            // the reverse of PowerOnPlay.
            this[OptionItem.PowerOnLoop] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0b_1] = SwitchType.Disabled,
                [0b_0] = SwitchType.Enabled
            }, 8450, 0x04, 1);

            this[OptionItem.PowerOnPlay] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0b_0] = SwitchType.Disabled,
                [0b_1] = SwitchType.Enabled
            }, 8451, 0x04, 1);

            // IntRegister keeps the raw field value with no map. It shares 8451 with PowerOnPlay
            // and PWM: fourth arguments 0x00, 0x04 and 0x05 with widths 4, 1 and 1 put the three
            // fields end to end.
            this[OptionItem.InternalFrequency] = new IntRegister(8451, 0x00, 4);

            this[OptionItem.PWM] = new IntRegister(8451, 0x05, 1);

            this[OptionItem.PlaySpeedFast] = new Register<PlaySpeedFastType>(PlaySpeedFastType.Normal, new Dictionary<int, PlaySpeedFastType>
            {
                [0b_0] = PlaySpeedFastType.Normal,
                [0b_1] = PlaySpeedFastType.Fast
            }, 8462, 0x06, 1);

            // Only six of the eight 3-bit patterns have entries, since 0b000 and 0b110 are absent,
            // and the default V18 is the all-ones pattern.
            this[OptionItem.LvrLevel] = new Register<VoltageType>(VoltageType.V18, new Dictionary<int, VoltageType>
            {
                [0b_111] = VoltageType.V18,
                [0b_001] = VoltageType.V17,
                [0b_010] = VoltageType.V16,
                [0b_011] = VoltageType.V15,
                [0b_100] = VoltageType.V14,
                [0b_101] = VoltageType.V13
            }, 8708, 0x00, 3);

            // Follows LvrLevel in 8708: that field spans 3 bits from 0x00, so this 2-bit field
            // starts at 0x03. The pattern 0b00 has no entry.
            this[OptionItem.PWMAntiNoise] = new Register<Decibel>(Decibel.Positive0DB, new Dictionary<int, Decibel>
            {
                [0b_11] = Decibel.Positive0DB,
                [0b_01] = Decibel.Negative3DB,
                [0b_10] = Decibel.Negative6DB
            }, 8708, 0x03, 2);
        }
    }
}
