/*
 * Extends the base pin table with registers for PD0 to PD3, each describing TScan, PinIOMode,
 * PinInputType and OutputInitial for one pin. The base class is a Dictionary keyed by pin, and its
 * constructor fills PA0 to PC3 and PD0 first. The indexer assignments here then replace the PD0
 * entry and add PD1 to PD3. PD0 and PD1 split 0x47 into positions 0 to 3 and 4 to 7, and PD2 and
 * PD3 split 0x48 the same way. Unlike the PA pins, these pins have a PinIOMode that is one
 * position wide, and both of its keys map to InOut.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
     internal class Map_NY9UB_PinsOptionRegister : Map_NY9UP01A_PinsOptionRegister
     {
          internal Map_NY9UB_PinsOptionRegister()
          {
               // Overwrites the Map_NY9UP01A_PD0_OptionRegister that the base constructor stored.
               // The Dictionary indexer replaces an existing key instead of throwing as Add would.
               this[Core.Options.PinType.PD0] = new Map_NY9UB_PD0_OptionRegister();
               // PD1 to PD3 are not in the base table, so these assignments add new keys. The
               // finished table holds PA0 to PA3, PB0 to PB3, PC0 to PC3 and PD0 to PD3.
               this[Core.Options.PinType.PD1] = new Map_NY9UB_PD1_OptionRegister();
               this[Core.Options.PinType.PD2] = new Map_NY9UB_PD2_OptionRegister();
               this[Core.Options.PinType.PD3] = new Map_NY9UB_PD3_OptionRegister();
          }
     }

     /// <summary>
     /// Holds the register set for PD0, stored in the lower half of 0x47.
     /// </summary>
     internal class Map_NY9UB_PD0_OptionRegister : BaseOptionRegister
     {
          internal Map_NY9UB_PD0_OptionRegister()
          {
               // TScan sits just above the three-wide shared field at positions 0 to 2.
               this[OptionItem.TScan] = new Register<SwitchType>
                    (SwitchType.Enabled,
                    new Dictionary<int, SwitchType>
                        { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }
                    ,0x47,3,1
                    );

               // This field is one position wide, so it reads only position 0, and both raw values
               // give InOut. The mode stays InOut whatever the shared field holds.
               this[OptionItem.PinIOMode] = new Register<PinIoModeType>
                    ( PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>
                        { { 0, PinIoModeType.InOut }, { 1, PinIoModeType.InOut } }
                    ,0x47,0,1
                    );

               // Example: a raw field value of 6 gives Floating, and 2 or 3 give PullHigh. Values
               // 4 and 5 have no entry, and those are the values OutputInitial reads as output
               // levels.
               this[OptionItem.PinInputType] = new Register<PinInputType>
                    ( PinInputType.Floating,
                    new Dictionary<int, PinInputType>
                        {
                        { 0, PinInputType.OpenDrain }, { 1, PinInputType.OpenDrain }, 
                        { 2, PinInputType.PullHigh }, { 3, PinInputType.PullHigh }, 
                        { 6, PinInputType.Floating }, { 7, PinInputType.PullHigh } }
                   , 0x47, 0, 3
                   );

               // Reads the same three positions as PinInputType, and only 5 gives High.
               this[OptionItem.OutputInitial] = new Register<OutputInitialType>
                    ( OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>
                        {
                        { 0, OutputInitialType.Low }, { 1, OutputInitialType.Low }, 
                        { 2, OutputInitialType.Low }, { 3, OutputInitialType.Low }, 
                        { 4, OutputInitialType.Low }, { 5, OutputInitialType.High } 
                        }, 0x47, 0, 3
                    );
          }
     }

     /// <summary>
     /// Holds the register set for PD1, which is the PD0 layout moved up four positions within
     /// 0x47.
     /// </summary>
     internal class Map_NY9UB_PD1_OptionRegister : BaseOptionRegister
     {
          internal Map_NY9UB_PD1_OptionRegister()
          {
               this[OptionItem.TScan] = new Register<SwitchType>
                    (SwitchType.Enabled,
                    new Dictionary<int, SwitchType>
                        { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }
                    , 0x47, 7, 1
                    );

               // Position 4 is the lowest position of this pin's shared field at 4 to 6, the same
               // place position 0 has for PD0.
               this[OptionItem.PinIOMode] = new Register<PinIoModeType>
                    ( PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>
                        { { 0, PinIoModeType.InOut }, { 1, PinIoModeType.InOut } }
                    , 0x47, 4, 1
                    );

               this[OptionItem.PinInputType] = new Register<PinInputType>
                    ( PinInputType.Floating,
                    new Dictionary<int, PinInputType>
                        {
                        { 0, PinInputType.OpenDrain }, { 1, PinInputType.OpenDrain },
                        { 2, PinInputType.PullHigh }, { 3, PinInputType.PullHigh },
                        { 6, PinInputType.Floating }, { 7, PinInputType.PullHigh }
                        }
                    , 0x47, 4, 3
                    );

               this[OptionItem.OutputInitial] = new Register<OutputInitialType>
                    ( OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>
                        {
                        { 0, OutputInitialType.Low }, { 1, OutputInitialType.Low },
                        { 2, OutputInitialType.Low }, { 3, OutputInitialType.Low },
                        { 4, OutputInitialType.Low }, { 5, OutputInitialType.High }
                        }, 0x47, 4, 3
                    );
          }
     }

	 /// <summary>
	 /// Holds the register set for PD2, which is the PD0 layout at 0x48 instead of 0x47.
	 /// </summary>
	 internal class Map_NY9UB_PD2_OptionRegister : BaseOptionRegister
     {
          internal Map_NY9UB_PD2_OptionRegister()
          {
               this[OptionItem.TScan] = new Register<SwitchType>
                    (SwitchType.Enabled,
                    new Dictionary<int, SwitchType>
                        { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }
                    ,0x48,3,1
                    );

               this[OptionItem.PinIOMode] = new Register<PinIoModeType>
                    ( PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>
                        { { 0, PinIoModeType.InOut }, { 1, PinIoModeType.InOut } }
                    ,0x48,0,1
                    );

               // Uses the same raw-value table as PD0, read from positions 0 to 2 of 0x48.
               this[OptionItem.PinInputType] = new Register<PinInputType>
                    ( PinInputType.Floating,
                    new Dictionary<int, PinInputType>
                        {
                        { 0, PinInputType.OpenDrain }, { 1, PinInputType.OpenDrain }, 
                        { 2, PinInputType.PullHigh }, { 3, PinInputType.PullHigh }, 
                        { 6, PinInputType.Floating }, { 7, PinInputType.PullHigh } }
                   , 0x48, 0, 3
                   );

               this[OptionItem.OutputInitial] = new Register<OutputInitialType>
                    ( OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>
                        {
                        { 0, OutputInitialType.Low }, { 1, OutputInitialType.Low }, 
                        { 2, OutputInitialType.Low }, { 3, OutputInitialType.Low }, 
                        { 4, OutputInitialType.Low }, { 5, OutputInitialType.High } 
                        }, 0x48, 0, 3
                    );
          }
     }

	 /// <summary>
	 /// Holds the register set for PD3, which is the PD1 layout at 0x48 using positions 4 to 7.
	 /// </summary>
	 internal class Map_NY9UB_PD3_OptionRegister : BaseOptionRegister
     {
          internal Map_NY9UB_PD3_OptionRegister()
          {
               // TScan for PD3 takes the top position 7 of 0x48, above the shared field.
               this[OptionItem.TScan] = new Register<SwitchType>
                    (SwitchType.Enabled,
                    new Dictionary<int, SwitchType>
                        { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }
                    , 0x48, 7, 1
                    );

               this[OptionItem.PinIOMode] = new Register<PinIoModeType>
                    ( PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>
                        { { 0, PinIoModeType.InOut }, { 1, PinIoModeType.InOut } }
                    , 0x48, 4, 1
                    );

               // Starts at 4 with width 3, like OutputInitial below, so both decode positions 4 to
               // 6 of 0x48.
               this[OptionItem.PinInputType] = new Register<PinInputType>
                    ( PinInputType.Floating,
                    new Dictionary<int, PinInputType>
                        {
                        { 0, PinInputType.OpenDrain }, { 1, PinInputType.OpenDrain },
                        { 2, PinInputType.PullHigh }, { 3, PinInputType.PullHigh },
                        { 6, PinInputType.Floating }, { 7, PinInputType.PullHigh }
                        }
                    , 0x48, 4, 3
                    );

               this[OptionItem.OutputInitial] = new Register<OutputInitialType>
                    ( OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>
                        {
                        { 0, OutputInitialType.Low }, { 1, OutputInitialType.Low },
                        { 2, OutputInitialType.Low }, { 3, OutputInitialType.Low },
                        { 4, OutputInitialType.Low }, { 5, OutputInitialType.High }
                        }, 0x48, 4, 3
                    );
          }
     }
}
