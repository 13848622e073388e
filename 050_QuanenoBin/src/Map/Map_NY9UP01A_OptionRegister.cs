/*
 * Sets the NY9UP01A option items on top of those from Map_NY9UP08A_OptionRegister, whose
 * constructor runs first. It also builds the pin-to-register table that
 * Map_NY9UB_PinsOptionRegister uses as its base.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
     internal class Map_NY9UP01A_OptionRegister : Map_NY9UP08A_OptionRegister
     {
          internal Map_NY9UP01A_OptionRegister()
          {
               // Position 4 of 0x4E sits above the LvrSetting, LVR and LVD fields at 0, 1 and 3
               // set by Map_NY9UB_OptionRegister. Raw 1 is M1, the default.
               this[OptionItem.OscillatorClock] = new Register<OscillatorClockType>
                    ( OscillatorClockType.M1,
                    new Dictionary<int, OscillatorClockType>
                        { { 0, OscillatorClockType.M2 }, { 1, OscillatorClockType.M1 } }
                    , 0x4E, 4, 1
                    );

               // Raw values 2 and 3 both give A350000. Map_NY9UB_OptionRegister sets this item
               // again after this constructor runs, with its own table.
               this[OptionItem.IrTxCurrent] = new Register<CurrentType>
                    ( CurrentType.A350000,
                    new Dictionary<int, CurrentType>
                        {
                            { 0, CurrentType.COMS_Output },
                            { 1, CurrentType.A175000 },
                            { 2, CurrentType.A350000 },
                            { 3, CurrentType.A350000 }
                        }, 0x4D, 0, 2
                    );
          }
     }

     /// <summary>
     /// The table is keyed by pin, giving thirteen pins in all. Pins PA, PB and PC get Map_NY9UB_
     /// registers here, while PD0 gets its own Map_NY9UP01A_ class.
     /// </summary>
     internal class Map_NY9UP01A_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
     {
          internal Map_NY9UP01A_PinsOptionRegister()
          {
               this[PinType.PA0] = new Map_NY9UB_PA0_OptionRegister();
               this[PinType.PA1] = new Map_NY9UB_PA1_OptionRegister();
               this[PinType.PA2] = new Map_NY9UB_PA2_OptionRegister();
               this[PinType.PA3] = new Map_NY9UB_PA3_OptionRegister();

               this[PinType.PB0] = new Map_NY9UB_PB0_OptionRegister();
               this[PinType.PB1] = new Map_NY9UB_PB1_OptionRegister();
               this[PinType.PB2] = new Map_NY9UB_PB2_OptionRegister();
               this[PinType.PB3] = new Map_NY9UB_PB3_OptionRegister();

               this[PinType.PC0] = new Map_NY9UB_PC0_OptionRegister();
               this[PinType.PC1] = new Map_NY9UB_PC1_OptionRegister();
               this[PinType.PC2] = new Map_NY9UB_PC2_OptionRegister();
               this[PinType.PC3] = new Map_NY9UB_PC3_OptionRegister();

               this[PinType.PD0] = new Map_NY9UP01A_PD0_OptionRegister();
          }
     }
}
