/*
 * Fills the NY3AA chip-wide option table: Voltage maps the raw codes 0x30 and 0x45 to V30 and V45
 * and defaults to V30, while InternalFrequency is a plain IntRegister with no value table.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY3AA_OptionRegister : BaseOptionRegister
    {
        internal Map_NY3AA_OptionRegister()
        {
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V30, new Dictionary<int, VoltageType> {
                { 0x30, VoltageType.V30},
                { 0x45, VoltageType.V45}
                }, 0x2200, 0, 8);
            this[OptionItem.InternalFrequency] = new IntRegister(0x2101, 1, 3);
        }
    }
}
