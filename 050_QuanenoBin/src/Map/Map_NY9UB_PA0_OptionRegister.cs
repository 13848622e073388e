/*
 * Gives pins PA0, PA1 and PA2 their option registers, one class per pin, and each class fills the
 * same four items: TScan, PinIOMode, PinInputType and OutputInitial. PinInputType and
 * OutputInitial share one three-wide field, and PinIOMode reads the upper two positions of that
 * field, so a single raw value sets all three views at once. PA0 and PA2 use positions 0 to 3 of
 * 0x41 and 0x42. PA1 uses positions 4 to 7 of 0x41, so PA0 and PA1 share one location.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
     internal class Map_NY9UB_PA0_OptionRegister : BaseOptionRegister
     {
          internal Map_NY9UB_PA0_OptionRegister()
          {
               // TScan sits one position above the shared field. Raw 1 is Enabled, which is also
               // the default.
               this[OptionItem.TScan] = new Register<SwitchType>
                    (SwitchType.Enabled,
                    new Dictionary<int, SwitchType>
                        { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled }}
                    ,0x41,3,1
                    );

               // Raw values 0 and 1 both give InOut, so the lowest position does not change the
               // mode. Example: a shared field value of 5 leaves 2 in positions 1 and 2, which is
               // Output.
               this[OptionItem.PinIOMode] = new Register<PinIoModeType>
                    ( PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>
                        { { 0, PinIoModeType.InOut }, { 1, PinIoModeType.InOut },
                          { 2, PinIoModeType.Output }, { 3, PinIoModeType.Input } }
                    ,0x41,1,2
                    );

               // There are no keys 4 or 5, because the PinIOMode table reads those values as
               // Output and OutputInitial describes them instead. Value 6 reads as mode 3, Input,
               // with a Floating input, and 7 is Input with PullHigh.
               this[OptionItem.PinInputType] = new Register<PinInputType>
                    ( PinInputType.Floating,
                    new Dictionary<int, PinInputType>
                        {
                        { 0, PinInputType.OpenDrain }, { 1, PinInputType.OpenDrain }, 
                        { 2, PinInputType.PullHigh }, { 3, PinInputType.PullHigh }, 
                        { 6, PinInputType.Floating }, { 7, PinInputType.PullHigh } }
                   , 0x41, 0, 3
                   );

               // Reads the same field as PinInputType in another way. Only 5 gives High, and 4,
               // the other Output value, gives Low. Values 6 and 7 have no entry here.
               this[OptionItem.OutputInitial] = new Register<OutputInitialType>
                    ( OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>
                        {
                        { 0, OutputInitialType.Low }, { 1, OutputInitialType.Low }, 
                        { 2, OutputInitialType.Low }, { 3, OutputInitialType.Low }, 
                        { 4, OutputInitialType.Low }, { 5, OutputInitialType.High } 
                        }, 0x41, 0, 3
                    );
          }
     }

     /// <summary>
     /// Uses the PA0 layout moved up four positions in 0x41: TScan at 7, PinIOMode at 5, and the
     /// shared three-wide field at 4.
     /// </summary>
     internal class Map_NY9UB_PA1_OptionRegister : BaseOptionRegister
     {
          internal Map_NY9UB_PA1_OptionRegister()
          {
               this[OptionItem.TScan] = new Register<SwitchType>
                    (SwitchType.Enabled,
                    new Dictionary<int, SwitchType>
                        { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }
                    , 0x41, 7, 1
                    );

               this[OptionItem.PinIOMode] = new Register<PinIoModeType>
                    ( PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>
                        { { 0, PinIoModeType.InOut }, { 1, PinIoModeType.InOut },
                          { 2, PinIoModeType.Output }, { 3, PinIoModeType.Input } }
                    , 0x41, 5, 2
                    );

               // Starts at 4, like OutputInitial below, so both read positions 4 to 6 of 0x41.
               this[OptionItem.PinInputType] = new Register<PinInputType>
                    ( PinInputType.Floating,
                    new Dictionary<int, PinInputType>
                        {
                        { 0, PinInputType.OpenDrain }, { 1, PinInputType.OpenDrain },
                        { 2, PinInputType.PullHigh }, { 3, PinInputType.PullHigh },
                        { 6, PinInputType.Floating }, { 7, PinInputType.PullHigh }
                        }
                    , 0x41, 4, 3
                    );

               this[OptionItem.OutputInitial] = new Register<OutputInitialType>
                    ( OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>
                        {
                        { 0, OutputInitialType.Low }, { 1, OutputInitialType.Low },
                        { 2, OutputInitialType.Low }, { 3, OutputInitialType.Low },
                        { 4, OutputInitialType.Low }, { 5, OutputInitialType.High }
                        }, 0x41, 4, 3
                    );
          }
     }

     /// <summary>
     /// Uses the same positions as PA0 but at 0x42, so PA0 and PA2 do not share a location.
     /// </summary>
     internal class Map_NY9UB_PA2_OptionRegister : BaseOptionRegister
     {
          internal Map_NY9UB_PA2_OptionRegister()
          {
               this[OptionItem.TScan] = new Register<SwitchType>
                    (SwitchType.Enabled,
                    new Dictionary<int, SwitchType>
                        { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }
                    ,0x42,3,1
                    );

               this[OptionItem.PinIOMode] = new Register<PinIoModeType>
                    ( PinIoModeType.InOut,
                    new Dictionary<int, PinIoModeType>
                        { { 0, PinIoModeType.InOut }, { 1, PinIoModeType.InOut },
                          { 2, PinIoModeType.Output }, { 3, PinIoModeType.Input } }
                    ,0x42,1,2
                    );

               // Uses the same 0x42 positions 0 to 2 as OutputInitial below.
               this[OptionItem.PinInputType] = new Register<PinInputType>
                    ( PinInputType.Floating,
                    new Dictionary<int, PinInputType>
                        {
                        { 0, PinInputType.OpenDrain }, { 1, PinInputType.OpenDrain }, 
                        { 2, PinInputType.PullHigh }, { 3, PinInputType.PullHigh }, 
                        { 6, PinInputType.Floating }, { 7, PinInputType.PullHigh } }
                   , 0x42, 0, 3
                   );

               this[OptionItem.OutputInitial] = new Register<OutputInitialType>
                    ( OutputInitialType.Low,
                    new Dictionary<int, OutputInitialType>
                        {
                        { 0, OutputInitialType.Low }, { 1, OutputInitialType.Low }, 
                        { 2, OutputInitialType.Low }, { 3, OutputInitialType.Low }, 
                        { 4, OutputInitialType.Low }, { 5, OutputInitialType.High } 
                        }, 0x42, 0, 3
                    );
          }
     }
}
