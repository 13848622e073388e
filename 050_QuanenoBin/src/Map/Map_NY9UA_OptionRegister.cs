/*
 * Builds a table of option settings keyed by OptionItem, filled through the base class indexer in
 * the constructor, so every entry is present once the object exists. Each entry is a Register
 * holding a default value, a map from integer codes to enum values, and three trailing integers.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY9UA_OptionRegister : BaseOptionRegister
    {
        internal Map_NY9UA_OptionRegister() 
        {
            // Every map here covers only codes 0 and 1, and each default equals the value for code
            // 0.
            this[OptionItem.PullHighResistor] = new Register<PullHighResistorType>(PullHighResistorType.Weak,
                new Dictionary<int, PullHighResistorType>
                {
                    {0, PullHighResistorType.Weak},
                    {1, PullHighResistorType.Strong},
                }, 68, 8, 1);
            this[OptionItem.IrTxCurrent] = new Register<SwitchType>(SwitchType.Disabled,
                new Dictionary<int, SwitchType>
                {
                    {0, SwitchType.Disabled},
                    {1, SwitchType.Enabled},
                }, 66, 7, 1);
            // LvrSetting and LVR both pass 65 as the first trailing integer and differ only in the
            // second (0 versus 1).
            this[OptionItem.LvrSetting] = new Register<SwitchType>(SwitchType.Disabled,
                new Dictionary<int, SwitchType>
                {
                    {0, SwitchType.Disabled},
                    {1, SwitchType.Enabled},
                }, 65, 0, 1);
            this[OptionItem.LVR] = new Register<VoltageType>(VoltageType.V18,
                new Dictionary<int, VoltageType>
                {
                    {0, VoltageType.V18},
                    {1, VoltageType.V22},
                }, 65, 1, 1);
            // Entries are assigned by key, so a repeated OptionItem would replace the earlier
            // entry rather than add another.
            this[OptionItem.TScan] = new Register<SwitchType>(SwitchType.Disabled,
                new Dictionary<int, SwitchType>
                {
                    {0, SwitchType.Disabled},
                    {1, SwitchType.Enabled},
                }, 64, 0, 1);
        }
    }
}
