/*
 * Sets up four Register objects in the base table under OptionItem keys, entirely in the
 * constructor, so nothing needs to run afterward. Each one combines a leading enum value, an
 * integer-to-enum lookup and three integers. The first integer is 67 throughout, the same as PB0.
 * The second integers are 7, 5, 4, 4, where PB0 has 3, 1, 0, 0.
 */
namespace Quaneno.Bin.Map
{
    using System.Collections.Generic;
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    
    internal class Map_NY9UB_PB1_OptionRegister : BaseOptionRegister
    {
        internal Map_NY9UB_PB1_OptionRegister() : base()
        {
            // The lookup covers just 1 for Enabled and 0 for Disabled, and Enabled is also passed
            // as the leading value.
            this[OptionItem.TScan] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>{
                                                        {1, SwitchType.Enabled},
                                                        {0, SwitchType.Disabled}
                                                    }, 67, 7, 1);
                                                    
            // Two keys, 0 and 1, land on InOut. Output needs 2 and Input needs 3.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>{
                                                        {0, PinIoModeType.InOut},
                                                        {1, PinIoModeType.InOut},
                                                        {2, PinIoModeType.Output},
                                                        {3, PinIoModeType.Input}
                                                    }, 67, 5, 2);
                                                    
            // Floating, the leading value, is reached only through key 6. Keys 4 and 5 are not
            // listed, and PullHigh has three keys: 2, 3 and 7.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>{
                                                        {0, PinInputType.OpenDrain},
                                                        {1, PinInputType.OpenDrain},
                                                        {2, PinInputType.PullHigh},
                                                        {3, PinInputType.PullHigh},
                                                        {6, PinInputType.Floating},
                                                        {7, PinInputType.PullHigh}
                                                    }, 67, 4, 3);
                                                    
            // Built from the same 67, 4, 3 as PinInputType, but only 5 yields High. Keys 0 to 4
            // yield Low, and the 6 and 7 keys of the sibling map have no counterpart.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>{
                                                        {0, OutputInitialType.Low},
                                                        {1, OutputInitialType.Low},
                                                        {2, OutputInitialType.Low},
                                                        {3, OutputInitialType.Low},
                                                        {4, OutputInitialType.Low},
                                                        {5, OutputInitialType.High}
                                                    }, 67, 4, 3);

        }
    }
}
