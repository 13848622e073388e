/*
 * Fills the base option table with four Register entries during construction, so the instance is
 * complete once built. Each entry is keyed by OptionItem and carries a leading enum value, a map
 * from integer codes to enum values, and three integers. All four begin with 68, with second
 * integers 3, 1, 0, 0. PB3 uses the same 68 with 7, 5, 4, 4.
 */
namespace Quaneno.Bin.Map
{
    using System.Collections.Generic;
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    
    internal class Map_NY9UB_PB2_OptionRegister : BaseOptionRegister
    {
        internal Map_NY9UB_PB2_OptionRegister() : base()
        {
            // Enabled is keyed by 1 and matches the leading value. Disabled is keyed by 0, and no
            // other code appears.
            this[OptionItem.TScan] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>{
                                                        {1, SwitchType.Enabled},
                                                        {0, SwitchType.Disabled}
                                                    }, 68, 3, 1);
                                                    
            // Not one-to-one: 0 and 1 both produce InOut. 2 produces Output and 3 produces Input.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>{
                                                        {0, PinIoModeType.InOut},
                                                        {1, PinIoModeType.InOut},
                                                        {2, PinIoModeType.Output},
                                                        {3, PinIoModeType.Input}
                                                    }, 68, 1, 2);
                                                    
            // The six keys skip 4 and 5. OpenDrain comes from 0 and 1, PullHigh from 2, 3 and 7,
            // and the leading Floating only from 6.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>{
                                                        {0, PinInputType.OpenDrain},
                                                        {1, PinInputType.OpenDrain},
                                                        {2, PinInputType.PullHigh},
                                                        {3, PinInputType.PullHigh},
                                                        {6, PinInputType.Floating},
                                                        {7, PinInputType.PullHigh}
                                                    }, 68, 0, 3);
                                                    
            // Uses the identical 68, 0, 3 triple as PinInputType. Its keys run 0 to 5, with only 5
            // giving High, so the 6 and 7 present in that sibling map are missing here.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>{
                                                        {0, OutputInitialType.Low},
                                                        {1, OutputInitialType.Low},
                                                        {2, OutputInitialType.Low},
                                                        {3, OutputInitialType.Low},
                                                        {4, OutputInitialType.Low},
                                                        {5, OutputInitialType.High}
                                                    }, 68, 0, 3);

        }
    }
}
