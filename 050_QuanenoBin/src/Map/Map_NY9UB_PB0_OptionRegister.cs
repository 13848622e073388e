/*
 * Registers four OptionItem entries through the base indexer while the constructor runs, so the
 * table is ready as soon as the object exists. Each Register gets a leading enum value, a map from
 * integer codes to that enum, and three integers. All four pass 67 first, with second integers 3,
 * 1, 0, 0. These are the same as PB1 with 4 subtracted from each second integer.
 */
namespace Quaneno.Bin.Map
{
    using System.Collections.Generic;
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    
    internal class Map_NY9UB_PB0_OptionRegister : BaseOptionRegister
    {
        internal Map_NY9UB_PB0_OptionRegister() : base()
        {
            // Two codes only: 1 maps to Enabled, which is also the leading value, and 0 maps to
            // Disabled.
            this[OptionItem.TScan] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>{
                                                        {1, SwitchType.Enabled},
                                                        {0, SwitchType.Disabled}
                                                    }, 67, 3, 1);
                                                    
            // InOut is reached from both 0 and 1, while 2 and 3 each reach one value, Output and
            // Input.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>{
                                                        {0, PinIoModeType.InOut},
                                                        {1, PinIoModeType.InOut},
                                                        {2, PinIoModeType.Output},
                                                        {3, PinIoModeType.Input}
                                                    }, 67, 1, 2);
                                                    
            // There is no key for 4 or 5. Floating, the leading value, comes only from 6,
            // OpenDrain from 0 and 1, and PullHigh from 2, 3 and 7.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>{
                                                        {0, PinInputType.OpenDrain},
                                                        {1, PinInputType.OpenDrain},
                                                        {2, PinInputType.PullHigh},
                                                        {3, PinInputType.PullHigh},
                                                        {6, PinInputType.Floating},
                                                        {7, PinInputType.PullHigh}
                                                    }, 67, 0, 3);
                                                    
            // Shares the trailing 67, 0, 3 with the PinInputType entry. Its map stops at 5, the
            // sole High code, so 6 and 7 have no entry here.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>{
                                                        {0, OutputInitialType.Low},
                                                        {1, OutputInitialType.Low},
                                                        {2, OutputInitialType.Low},
                                                        {3, OutputInitialType.Low},
                                                        {4, OutputInitialType.Low},
                                                        {5, OutputInitialType.High}
                                                    }, 67, 0, 3);

        }
    }
}
