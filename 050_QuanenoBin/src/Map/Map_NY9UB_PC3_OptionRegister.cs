/*
 * Fills the inherited option table with four Register entries keyed by OptionItem, all during
 * construction, so the instance is usable immediately. Every entry holds a leading enum value, an
 * integer-code-to-enum map and three integers. The first integer is 70 throughout, as in PC2. The
 * second integers 7, 5, 4, 4 are each 4 above PC2's.
 */
namespace Quaneno.Bin.Map
{
    using System.Collections.Generic;
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    
    internal class Map_NY9UB_PC3_OptionRegister : BaseOptionRegister
    {
        internal Map_NY9UB_PC3_OptionRegister() : base()
        {
            // Two-entry map: 1 to Enabled, 0 to Disabled, with Enabled passed as the leading
            // value.
            this[OptionItem.TScan] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>{
                                                        {1, SwitchType.Enabled},
                                                        {0, SwitchType.Disabled}
                                                    }, 70, 7, 1);
                                                    
            // Codes 0 and 1 collapse to InOut, code 2 gives Output and code 3 gives Input.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>{
                                                        {0, PinIoModeType.InOut},
                                                        {1, PinIoModeType.InOut},
                                                        {2, PinIoModeType.Output},
                                                        {3, PinIoModeType.Input}
                                                    }, 70, 5, 2);
                                                    
            // Without keys 4 and 5, Floating, the leading value, is reached only via 6. PullHigh
            // is reached via 2, 3 and 7.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>{
                                                        {0, PinInputType.OpenDrain},
                                                        {1, PinInputType.OpenDrain},
                                                        {2, PinInputType.PullHigh},
                                                        {3, PinInputType.PullHigh},
                                                        {6, PinInputType.Floating},
                                                        {7, PinInputType.PullHigh}
                                                    }, 70, 4, 3);
                                                    
            // Built on the same 70, 4, 3 as PinInputType. Low spans 0 to 4 and only 5 is High, so
            // the 6 and 7 keys there have no match here.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>{
                                                        {0, OutputInitialType.Low},
                                                        {1, OutputInitialType.Low},
                                                        {2, OutputInitialType.Low},
                                                        {3, OutputInitialType.Low},
                                                        {4, OutputInitialType.Low},
                                                        {5, OutputInitialType.High}
                                                    }, 70, 4, 3);

        }
    }
}
