/*
 * Stores four Register entries in the inherited OptionItem-keyed table while constructing, so the
 * table is finished once the object exists. Each combines a leading enum value, a lookup from
 * integer codes to enum values and three integers. Every entry opens with 69, shared with PC0. Its
 * second integers are 7, 5, 4, 4, against PC0's 3, 1, 0, 0.
 */
namespace Quaneno.Bin.Map
{
    using System.Collections.Generic;
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    
    internal class Map_NY9UB_PC1_OptionRegister : BaseOptionRegister
    {
        internal Map_NY9UB_PC1_OptionRegister() : base()
        {
            // Only 1 and 0 have entries, giving Enabled and Disabled. Enabled doubles as the
            // leading value.
            this[OptionItem.TScan] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>{
                                                        {1, SwitchType.Enabled},
                                                        {0, SwitchType.Disabled}
                                                    }, 69, 7, 1);
                                                    
            // The map folds 0 and 1 into InOut and keeps 2 for Output and 3 for Input.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>{
                                                        {0, PinIoModeType.InOut},
                                                        {1, PinIoModeType.InOut},
                                                        {2, PinIoModeType.Output},
                                                        {3, PinIoModeType.Input}
                                                    }, 69, 5, 2);
                                                    
            // Keys 4 and 5 are missing. Floating, passed as the leading value, appears only under
            // 6, and PullHigh under 2, 3 and 7.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>{
                                                        {0, PinInputType.OpenDrain},
                                                        {1, PinInputType.OpenDrain},
                                                        {2, PinInputType.PullHigh},
                                                        {3, PinInputType.PullHigh},
                                                        {6, PinInputType.Floating},
                                                        {7, PinInputType.PullHigh}
                                                    }, 69, 4, 3);
                                                    
            // Shares 69, 4, 3 with the PinInputType entry. Only code 5 maps to High, 0 to 4 map to
            // Low, and 6 and 7 are not keys.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>{
                                                        {0, OutputInitialType.Low},
                                                        {1, OutputInitialType.Low},
                                                        {2, OutputInitialType.Low},
                                                        {3, OutputInitialType.Low},
                                                        {4, OutputInitialType.Low},
                                                        {5, OutputInitialType.High}
                                                    }, 69, 4, 3);

        }
    }
}
