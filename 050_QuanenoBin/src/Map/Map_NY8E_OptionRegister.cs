/*
 * Declares the chip-level NY8E option registers: each OptionItem gets a default value, a map from
 * raw integer to enum value, and three integers locating it.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    class Map_NY8E_OptionRegister : BaseOptionRegister
    {
        internal Map_NY8E_OptionRegister()
        {
            // The only register assembled from two IntRegister parts, (7,0,2) and (2,7,1), with
            // eight keys 0–7; keys 3 and 7 both give M3, and the default is M24.
            this[OptionItem.OscillatorClock] = new MultiRegister<OscillatorClockType>(OscillatorClockType.M24, new Dictionary<int, OscillatorClockType>()
            {
                {0, OscillatorClockType.M32 },
                {1, OscillatorClockType.M16},
                {2, OscillatorClockType.M8},
                {3, OscillatorClockType.M3},
                {4, OscillatorClockType.M24},
                {5, OscillatorClockType.M12},
                {6, OscillatorClockType.M6},
                {7, OscillatorClockType.M3}
            }, new IntRegister(7, 0,2), new IntRegister(2, 7,1));
            // Throughout, each map has 2^n keys where n is the last integer argument: two keys for
            // 1 here, four for 2 in Voltage and StartUpTime.
            this[OptionItem.WDT] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>()
            {
                {0, SwitchType.Disabled},
                {1, SwitchType.Enabled}
            }, 4, 1,1);
            this[OptionItem.VoltageInputLowLevel] = new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_LowLevel, new Dictionary<int, InputVoltageLevel>()
            {
                {0, InputVoltageLevel.TTL_LowLevel },
                {1, InputVoltageLevel.CMOS_LowLevel},
            }, 6, 6,1);
            this[OptionItem.VoltageInputHighLevel] = new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_HighLevel, new Dictionary<int, InputVoltageLevel>()
            {
            { 0, InputVoltageLevel.TTL_HighLevel },
            { 1, InputVoltageLevel.CMOS_HighLevel},
            }, 6, 7,1);
            // Voltage and StartUpTime use first arguments 40 and 42, past the 8–39 range taken by
            // the per-pin registers.
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V50, new Dictionary<int, VoltageType>()
            {
            { 0, VoltageType.V30 },
            { 1, VoltageType.V37},
            { 2, VoltageType.V45 },
            { 3, VoltageType.V50},
            }, 40, 0, 2);
            this[OptionItem.StartUpTime] = new Register<TimeType>(TimeType.SM288, new Dictionary<int, TimeType>()
            {
            { 0, TimeType.SM288 },
            { 1, TimeType.SM72},
            { 2, TimeType.SM12 },
            { 3, TimeType.SM4_5},
            }, 42, 4,2);
        }
    }
}
