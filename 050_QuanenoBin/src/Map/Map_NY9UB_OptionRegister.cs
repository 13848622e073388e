/*
 * Describes the option fields at 0x4E and 0x4D as typed registers, each with a default value, a
 * table from raw field value to setting, and three placement numbers. This constructor runs after
 * the Map_NY9UP01A_OptionRegister constructor, so its entries are added on top of those. Its
 * IrTxCurrent assignment is the last one made for that item.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
     internal class Map_NY9UB_OptionRegister : Map_NY9UP01A_OptionRegister
     {
          internal Map_NY9UB_OptionRegister()
          {
               this[OptionItem.LvrSetting] = new Register<SwitchType>
                    ( SwitchType.Enabled, 
                    new Dictionary<int, SwitchType> { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }
                    , 0x4E, 0, 1
                    );

               this[OptionItem.LVR] = new Register<VoltageType>
                    ( VoltageType.V18,
                    new Dictionary<int, VoltageType> { { 1, VoltageType.V18 }, { 0, VoltageType.V22 } }
                    , 0x4E, 1, 1
                    );

               // This table differs from the base table at keys 0 and 2. The two-wide field holds
               // 0 to 3, and key 3 gives the default A350000.
               this[OptionItem.IrTxCurrent] = new Register<CurrentType>
                    ( CurrentType.A350000,
                    new Dictionary<int, CurrentType>
                            { { 0, CurrentType.A35000 },
                            { 1, CurrentType.A175000 },
                            { 2, CurrentType.A385000 },
                            { 3, CurrentType.A350000 }
                        },0x4D,0,2
                    );

               // The keys are not in distance order: raw 1 is CM5 and raw 0 is CM10.
               this[OptionItem.IrRxDistance] = new Register<DistanceType>
                    ( DistanceType.CM15,
                    new Dictionary<int, DistanceType>
                        {
                            { 0, DistanceType.CM10 },
                            { 1, DistanceType.CM5  },
                            { 2, DistanceType.CM20 },
                            { 3, DistanceType.CM15 }
                        }, 0x4D, 2, 2
                    );

               this[OptionItem.LVD] = new Register<VoltageType>
                    ( VoltageType.V23,
                    new Dictionary<int, VoltageType>
                        { { 0, VoltageType.V22 }, { 1, VoltageType.V23 }
                        }, 0x4E, 3, 1
                    );
          }
     }

}
