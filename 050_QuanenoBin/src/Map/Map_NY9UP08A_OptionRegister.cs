/*
 * Defines the NY9UP08A chip-level option map with a single entry, TScanFrequency.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY9UP08A_OptionRegister : BaseOptionRegister
    {
        internal Map_NY9UP08A_OptionRegister()
        {
            // Raw values 0 to 3 cover the table fully, and the default matches raw 3.
            this[OptionItem.TScanFrequency] = new Register<TScanFrequencyType>(
                TScanFrequencyType.Hz15625,
                new Dictionary<int, TScanFrequencyType>
                {
                    { 0, TScanFrequencyType.Hz125000 },
                    { 1, TScanFrequencyType.Hz62500 },
                    { 2, TScanFrequencyType.Hz31250 },
                    { 3, TScanFrequencyType.Hz15625 }
                },
                0x4d,
                4,
                2);
        }
    }
}
