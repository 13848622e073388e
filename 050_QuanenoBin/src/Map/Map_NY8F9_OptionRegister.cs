/*
 * Declares the chip-wide NY8F9 options: oscillator clock, watchdog time base and enable, voltage,
 * and start-up time. Each entry pairs a default setting with a table from raw field codes to
 * settings. Each entry also gives where the field lives, as an address, a starting bit and a
 * width; the table sizes match the widths, so eight entries fill a 3-bit field. The clock is the
 * one option split across two fields, and the watchdog's time base and enable share address 0x409
 * in separate bits.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY8F9_OptionRegister : BaseOptionRegister
    {
        internal Map_NY8F9_OptionRegister()
        {
            // The clock index is 4 bits built from two 2-bit fields of 0x400, bits 6-7 and bits
            // 4-5, which is why the table has 16 entries. The table is not one-to-one: M24 appears
            // at codes 1 and 4, M8 at 3 and 6, M12 at 5 and 8, M4 at 7 and 10, M6 at 9 and 12, and
            // M2 at 11 and 14.
            this[OptionItem.OscillatorClock] = new MultiRegister<OscillatorClockType>(OscillatorClockType.M8, new Dictionary<int, OscillatorClockType>
            {
                { 0, OscillatorClockType.M48 },
                { 1, OscillatorClockType.M24 },
                { 2, OscillatorClockType.M16 },
                { 3, OscillatorClockType.M8 },
                { 4, OscillatorClockType.M24 },
                { 5, OscillatorClockType.M12 },
                { 6, OscillatorClockType.M8 },
                { 7, OscillatorClockType.M4 },
                { 8, OscillatorClockType.M12 },
                { 9, OscillatorClockType.M6 },
                { 10, OscillatorClockType.M4 },
                { 11, OscillatorClockType.M2 },
                { 12, OscillatorClockType.M6 },
                { 13, OscillatorClockType.M3 },
                { 14, OscillatorClockType.M2 },
                { 15, OscillatorClockType.M1 }
            }, new IntRegister[]
            {
                new IntRegister(0x400, 6, 2),
                new IntRegister(0x400, 4, 2),
            });

            // The 3-bit field at bits 0-2 of 0x409 gives eight codes, and every code is mapped,
            // from SU50 at 0 up to the default S1 at 7.
            this[OptionItem.WDTTimeBase] = new Register<TimeType>(TimeType.S1, new Dictionary<int, TimeType>
            {
                { 0, TimeType.SU50 },  //50us
                { 1, TimeType.SU100 },  //100us
                { 2, TimeType.SU500 },   //500us
                { 3, TimeType.SM1 },   //1ms
                { 4, TimeType.SM5 },   //5ms
                { 5, TimeType.SM10 },   //10ms
                { 6, TimeType.SM500 },  //500ms
                { 7, TimeType.S1 },   //1s
            }, 0x409, 0, 3);


            // The enable uses bit 4 of the same byte 0x409, so it sits clear of the time-base
            // field in bits 0-2.
            this[OptionItem.WDT] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled },
            }, 0x409, 4, 1);

            // The voltage field is bits 0-1 of 0x600, with four codes; the default, V50, is code
            // 3.
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V50, new Dictionary<int, VoltageType>
            {
                { 0, VoltageType.V30 },
                { 1, VoltageType.V37 },
                { 2, VoltageType.V45 },
                { 3, VoltageType.V50 },
            }, 0x600, 0, 2);

            // The start-up time field is bits 0-1 of 0x40A, and the default SM64 is the highest
            // code, 3.
            this[OptionItem.StartUpTime] = new Register<TimeType>(TimeType.SM64, new Dictionary<int, TimeType>
            {
                {0,TimeType.SM3_8 },            //3.8ms
                {1,TimeType.SM10 },             //10ms
                {2,TimeType.SM18 },             //18ms
                {3,TimeType.SM64 },             //64ms
            }, 0x40A, 0, 2);
        }
    }
}
