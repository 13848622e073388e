/*
 * Extends the NY9UP08A option map, which supplies TScanFrequency, with oscillator clock, watchdog
 * and IR drive method options; since the base constructor runs first, entries set here are
 * assigned after the base's.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY9UP02A_OptionRegister : Map_NY9UP08A_OptionRegister
    {
        internal Map_NY9UP02A_OptionRegister()
        {
            this[OptionItem.OscillatorClock] = new Register<OscillatorClockType>(
                OscillatorClockType.M1,
                new Dictionary<int, OscillatorClockType>
                {
                    { 0, OscillatorClockType.M1 },
                    { 1, OscillatorClockType.M2 }
                },
                0x4e,
                2,
                1);

            // Shares 0x4e with OscillatorClock but passes 3 instead of 2 as its second number.
            this[OptionItem.WDT] = new Register<SwitchType>(
                SwitchType.Enabled,
                new Dictionary<int, SwitchType>
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled}
                },
                0x4e,
                3,
                1);

            // Raw value 2 has no entry; LargeSink, the default, comes from raw 3.
            this[OptionItem.IRDriveMethod] = new Register<IRDriveMethod>(
                IRDriveMethod.LargeSink,
                new Dictionary<int, IRDriveMethod>
                {
                    { 0, IRDriveMethod.ActiveLow },
                    { 1, IRDriveMethod.ActiveHigh },
                    { 3, IRDriveMethod.LargeSink}
                },
                0x4d,
                0,
                2);
        }
    }
}
