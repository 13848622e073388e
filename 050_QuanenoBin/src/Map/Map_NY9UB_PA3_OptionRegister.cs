/*
 * Fills the inherited option table with four Register entries keyed by OptionItem, all inside the
 * constructor, so an instance is complete once built and needs no later calls. Each entry pairs a
 * lookup from integer codes to enum values with a leading enum value and three trailing integers.
 * Every entry here passes 66 first, with the second integer going 7, 5, 4, 4.
 */
namespace Quaneno.Bin.Map
{
    using System.Collections.Generic;
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    
    internal class Map_NY9UB_PA3_OptionRegister : BaseOptionRegister
    {
        internal Map_NY9UB_PA3_OptionRegister() : base()
        {
            // Only codes 1 and 0 are listed, for Enabled and Disabled. The leading value Enabled
            // is the one keyed by 1.
            this[OptionItem.TScan] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>{
                                                        {1, SwitchType.Enabled},
                                                        {0, SwitchType.Disabled}
                                                    }, 66, 7, 1);
                                                    
            // Codes 0 and 1 both give InOut, so the map is many-to-one. Code 2 gives Output and
            // code 3 gives Input.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>{
                                                        {0, PinIoModeType.InOut},
                                                        {1, PinIoModeType.InOut},
                                                        {2, PinIoModeType.Output},
                                                        {3, PinIoModeType.Input}
                                                    }, 66, 5, 2);
                                                    
            // Keys 4 and 5 are absent. Codes 0 and 1 share OpenDrain, codes 2, 3 and 7 give
            // PullHigh, and 6 is the only key for the leading value Floating.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>{
                                                        {0, PinInputType.OpenDrain},
                                                        {1, PinInputType.OpenDrain},
                                                        {2, PinInputType.PullHigh},
                                                        {3, PinInputType.PullHigh},
                                                        {6, PinInputType.Floating},
                                                        {7, PinInputType.PullHigh}
                                                    }, 66, 4, 3);
                                                    
            // Takes the same 66, 4, 3 as the PinInputType entry but has its own map. Codes 0
            // through 4 give Low, only 5 gives High, and 6 and 7 have no entry.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>{
                                                        {0, OutputInitialType.Low},
                                                        {1, OutputInitialType.Low},
                                                        {2, OutputInitialType.Low},
                                                        {3, OutputInitialType.Low},
                                                        {4, OutputInitialType.Low},
                                                        {5, OutputInitialType.High}
                                                    }, 66, 4, 3);

        }
    }
}
