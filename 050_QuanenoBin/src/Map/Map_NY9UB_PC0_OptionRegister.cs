/*
 * Populates the base class's option table with four Register entries under OptionItem keys, all
 * within the constructor, so the object needs no further setup. Each Register receives a leading
 * enum value, an integer-to-enum map and three integers. Here the first integer is 69 for every
 * entry, and the second runs 3, 1, 0, 0. PC1 mirrors this with 69 and 7, 5, 4, 4.
 */
namespace Quaneno.Bin.Map
{
    using System.Collections.Generic;
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    
    internal class Map_NY9UB_PC0_OptionRegister : BaseOptionRegister
    {
        internal Map_NY9UB_PC0_OptionRegister() : base()
        {
            // Maps 1 to Enabled and 0 to Disabled and nothing else. The leading value is Enabled.
            this[OptionItem.TScan] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>{
                                                        {1, SwitchType.Enabled},
                                                        {0, SwitchType.Disabled}
                                                    }, 69, 3, 1);
                                                    
            // Both 0 and 1 resolve to InOut, 2 resolves to Output and 3 to Input.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>{
                                                        {0, PinIoModeType.InOut},
                                                        {1, PinIoModeType.InOut},
                                                        {2, PinIoModeType.Output},
                                                        {3, PinIoModeType.Input}
                                                    }, 69, 1, 2);
                                                    
            // No entry exists for 4 or 5. Code 6 alone gives Floating, the leading value, while 0
            // and 1 give OpenDrain and 2, 3 and 7 give PullHigh.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>{
                                                        {0, PinInputType.OpenDrain},
                                                        {1, PinInputType.OpenDrain},
                                                        {2, PinInputType.PullHigh},
                                                        {3, PinInputType.PullHigh},
                                                        {6, PinInputType.Floating},
                                                        {7, PinInputType.PullHigh}
                                                    }, 69, 0, 3);
                                                    
            // Same 69, 0, 3 triple as PinInputType, with a different map: five Low codes, 0
            // through 4, then 5 as the only High, and no keys 6 or 7.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>{
                                                        {0, OutputInitialType.Low},
                                                        {1, OutputInitialType.Low},
                                                        {2, OutputInitialType.Low},
                                                        {3, OutputInitialType.Low},
                                                        {4, OutputInitialType.Low},
                                                        {5, OutputInitialType.High}
                                                    }, 69, 0, 3);

        }
    }
}
