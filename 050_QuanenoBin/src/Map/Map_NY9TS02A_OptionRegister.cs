/*
 * Builds the NY9TS02A option table. The NY9T base constructor fills in its entries first. This
 * constructor then assigns calibration time, buzzer pins, output mode, output level and LVR, all
 * at first argument 510 or 511. Because the base constructor body runs before this one, the LVR
 * entry set here is the last assignment for that key.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal class Map_NY9TS02A_OptionRegister : Map_NY9T_OptionRegister
    {
        internal Map_NY9TS02A_OptionRegister()
        {
            this[OptionItem.CalibrationTime] = new Register<TimeType>(TimeType.S4_S40_S12, new Dictionary<int, TimeType>
            {
                { 0b0, TimeType.SM500_S2_S1 },
                { 0b1, TimeType.S4_S40_S12 }
            }, 510, 6);

            // Each code decodes to an array of pins, so code 1 selects both TP1 and TP2.
            this[OptionItem.BuzzerPin] = new Register<PinType[]>(new PinType[] { PinType.TP1, PinType.TP2 }, new Dictionary<int, PinType[]>()
            {
                { 0b0, new PinType[] { PinType.TP1 } },
                { 0b1, new PinType[] { PinType.TP1, PinType.TP2 } }
            }, 510, 7);

            this[OptionItem.OutputMode] = new Register<PinOutputType>(PinOutputType.Level_Hold, new Dictionary<int, PinOutputType>
            {
                { 0b00, PinOutputType.Pulse_MS32 },
                { 0b01, PinOutputType.Pulse_MS0_5 },
                { 0b10, PinOutputType.On_Off },
                { 0b11, PinOutputType.Level_Hold }
            }, 511, 0, 2);

            this[OptionItem.OutputLevel] = new Register<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType>
            {
                { 0b0, PinOutputType.Busy_HighActive },
                { 0b1, PinOutputType.Busy_LowActive }
            }, 511, 2);

            // This LVR decodes to VoltageType, while the base table's LVR decodes to SwitchType,
            // so code reading this item must expect either value type.
            this[OptionItem.LVR] = new Register<VoltageType>(VoltageType.V17, new Dictionary<int, VoltageType>
            {
                { 0b0, VoltageType.V15 },
                { 0b1, VoltageType.V17 }
            }, 511, 3);
        }
    }
}
