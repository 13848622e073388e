/*
 * Assigns four Register entries into the inherited table by OptionItem key, all from the
 * constructor, so no later setup step is needed. Every entry combines a leading enum value, an
 * integer-keyed map to enum values, and three integers. The first integer is 68 in each case, as
 * in PB2. The second integers are 7, 5, 4, 4, each 4 above PB2's.
 */
namespace Quaneno.Bin.Map
{
    using System.Collections.Generic;
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    
    internal class Map_NY9UB_PB3_OptionRegister : BaseOptionRegister
    {
        internal Map_NY9UB_PB3_OptionRegister() : base()
        {
            // Just two codes: 1 for Enabled, which is the leading value too, and 0 for Disabled.
            this[OptionItem.TScan] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>{
                                                        {1, SwitchType.Enabled},
                                                        {0, SwitchType.Disabled}
                                                    }, 68, 7, 1);
                                                    
            // InOut has two source codes, 0 and 1. Output and Input have one each, 2 and 3.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>{
                                                        {0, PinIoModeType.InOut},
                                                        {1, PinIoModeType.InOut},
                                                        {2, PinIoModeType.Output},
                                                        {3, PinIoModeType.Input}
                                                    }, 68, 5, 2);
                                                    
            // Six keys with 4 and 5 left out. The leading Floating is reachable only from 6, and
            // PullHigh from 2, 3 and 7.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>{
                                                        {0, PinInputType.OpenDrain},
                                                        {1, PinInputType.OpenDrain},
                                                        {2, PinInputType.PullHigh},
                                                        {3, PinInputType.PullHigh},
                                                        {6, PinInputType.Floating},
                                                        {7, PinInputType.PullHigh}
                                                    }, 68, 4, 3);
                                                    
            // Passes the same 68, 4, 3 as the PinInputType entry. Low covers 0 to 4 and High only
            // 5, and neither 6 nor 7 is a key.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>{
                                                        {0, OutputInitialType.Low},
                                                        {1, OutputInitialType.Low},
                                                        {2, OutputInitialType.Low},
                                                        {3, OutputInitialType.Low},
                                                        {4, OutputInitialType.Low},
                                                        {5, OutputInitialType.High}
                                                    }, 68, 4, 3);

        }
    }
}
