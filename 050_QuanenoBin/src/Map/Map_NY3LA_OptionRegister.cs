/*
 * Builds the option table for this map variant by filling, in the constructor, the indexer
 * inherited from BaseOptionRegister, one assignment per OptionItem with no key set twice. Most
 * entries are Register<T> objects given a default value, a table from raw 0 or 1 to an enum
 * member, and three trailing numbers. OpFreq and Range use IntRegister with only the three
 * numbers. Entries that share a hex value differ only in the next number: for example, OPT0
 * through OPT3 all use 0x2110 with 0, 1, 2 and 3.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
  class Map_NY3LA_OptionRegister : BaseOptionRegister
  {

    internal Map_NY3LA_OptionRegister()
    {
      // Voltage shares 0x2114 with EdgeLoop, LoopEnd and LoopOnOff below, which take 0, 1 and 2,
      // so Voltage alone takes 3.
      this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V30, new Dictionary<int, VoltageType>()
      {
        {0x0, VoltageType.V30},
        {0x1, VoltageType.V45}
      }, 0x2114, 3, 1);
      
      // IntRegister has no enum table. OpFreq and Range both pass 0 and 4, where every one-bit
      // entry passes a position and 1.
      this[OptionItem.OpFreq] = new IntRegister(0x210E, 0, 4);
      // The default is not always the member mapped from 0. Here OPT01 is the 0x1 entry, while
      // OPT3 defaults to its 0x0 entry.
      this[OptionItem.OPT0] = new Register<OptType>(OptType.OPT01, new Dictionary<int, OptType>()
      {
        {0x0, OptType.OPT00},
        {0x1, OptType.OPT01}
      }, 0x2110, 0, 1);
      this[OptionItem.OPT1] = new Register<OptType>(OptType.OPT11, new Dictionary<int, OptType>()
      {
        {0x0, OptType.OPT10},
        {0x1, OptType.OPT11}
      }, 0x2110, 1, 1);
      this[OptionItem.OPT2] = new Register<OptType>(OptType.OPT21, new Dictionary<int, OptType>()
      {
        {0x0, OptType.OPT20},
        {0x1, OptType.OPT21}
      }, 0x2110, 2, 1);
      this[OptionItem.OPT3] = new Register<OptType>(OptType.OPT30, new Dictionary<int, OptType>()
      {
        {0x0, OptType.OPT30},
        {0x1, OptType.OPT31}
      }, 0x2110, 3, 1);
      // In this class 0x2111 is used only with 0 here and with 3 for AntiNoise, so 1 and 2 are
      // unclaimed.
      this[OptionItem.ToggleOnOff] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
      {
        {0x0, SwitchType.Disabled},
        {0x1, SwitchType.Enabled}
      }, 0x2111, 0, 1);
      this[OptionItem.AntiNoise] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
      {
        {0x0, SwitchType.Disabled},
        {0x1, SwitchType.Enabled}
      }, 0x2111, 3, 1);
      this[OptionItem.PwmToggleOnOff] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
      {
        {0x0, SwitchType.Disabled},
        {0x1, SwitchType.Enabled}
      }, 0x2112, 0, 1);
      this[OptionItem.PwmToggleOnOffKey] = new Register<PinType>(PinType.IO4, new Dictionary<int, PinType>()
      {
        {0x0, PinType.IO4},
        {0x1, PinType.IO3}
      }, 0x2112, 1, 1);
      this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>()
      {
        {0x0, DebounceType.Long},
        {0x1, DebounceType.Short}
      }, 0x2112, 2, 1);
      this[OptionItem.DcPath] = new Register<DcPathType>(DcPathType.No_Off, new Dictionary<int, DcPathType>()
      {
        {0x0, DcPathType.No_Off},
        {0x1, DcPathType.Pull_Off}
      }, 0x2112, 3, 1);
      this[OptionItem.PowerOnPlay] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
      {
        {0x0, SwitchType.Disabled},
        {0x1, SwitchType.Enabled}
      }, 0x2113, 0, 1);
      this[OptionItem.PowerOnLoop] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
      {
        {0x0, SwitchType.Disabled},
        {0x1, SwitchType.Enabled}
      }, 0x2113, 1, 1);
      // This table runs opposite to the switch entries: raw 0x0 gives POL_Loop and 0x1 gives the
      // default Normal.
      this[OptionItem.DpolLoop] = new Register<DpolLoopType>(DpolLoopType.Normal, new Dictionary<int, DpolLoopType>()
      {
        {0x0, DpolLoopType.POL_Loop},
        {0x1, DpolLoopType.Normal}
      }, 0x2113, 2, 1);
      this[OptionItem.POPInterrupt] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
      {
        {0x0, SwitchType.Disabled},
        {0x1, SwitchType.Enabled}
      }, 0x2113, 3, 1);
      this[OptionItem.EdgeLoop] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
      {
        {0x0, SwitchType.Disabled},
        {0x1, SwitchType.Enabled}
      }, 0x2114, 0, 1);
      this[OptionItem.LoopEnd] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
      {
        {0x0, SwitchType.Disabled},
        {0x1, SwitchType.Enabled}
      }, 0x2114, 1, 1);
      this[OptionItem.LoopOnOff] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
      {
        {0x0, SwitchType.Disabled},
        {0x1, SwitchType.Enabled}
      }, 0x2114, 2, 1);
      // This table is also reversed: 0x0 gives ON and 0x1 gives the default OFF. It is the only
      // entry using 0x2115.
      this[OptionItem.PwmPlayEndReset] = new Register<PlayEndType>(PlayEndType.OFF, new Dictionary<int, PlayEndType>()
      {
        {0x0, PlayEndType.ON},
        {0x1, PlayEndType.OFF}
      }, 0x2115, 0, 1);
      // Range uses 0x210F, between OpFreq at 0x210E and the OPT entries at 0x2110.
      this[OptionItem.Range] = new IntRegister(0x210F, 0, 4);


    }
  }
}
