/*
 * Fills the NXP option table with two settings, each giving a default, a table from raw integer
 * code to enum value, and three integers.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Map
{
    internal class Map_NXP_OptionRegister : BaseOptionRegister
    {
        internal Map_NXP_OptionRegister()
        {
            // Only codes 2 and 3 are mapped, so codes 0 and 1 decode to nothing; the default V30
            // is code 2.
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V30, new Dictionary<int, VoltageType> {
                {2, VoltageType.V30},
                {3, VoltageType.V45}
            }, 127, 4, 2);

            this[OptionItem.OscillatorClock] = new Register<OscillatorClockType>(OscillatorClockType.M24, new Dictionary<int, OscillatorClockType> {
                {0, OscillatorClockType.M24},
                {1, OscillatorClockType.M32}
            }, 101, 3, 1);
        }
    }
}
