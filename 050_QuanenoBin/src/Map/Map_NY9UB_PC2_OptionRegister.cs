/*
 * Builds the base table's four OptionItem entries as Register objects inside the constructor, so
 * no ordering of later calls matters. Each carries a leading enum value, a map from integer codes
 * to enum values and three integers. All entries start with 70, and the second integers are 3, 1,
 * 0, 0. PC3 has 70 with 7, 5, 4, 4.
 */
namespace Quaneno.Bin.Map
{
    using System.Collections.Generic;
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    
    internal class Map_NY9UB_PC2_OptionRegister : BaseOptionRegister
    {
        internal Map_NY9UB_PC2_OptionRegister() : base()
        {
            // Recognises 1 as Enabled and 0 as Disabled only. Enabled is also the leading value.
            this[OptionItem.TScan] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>{
                                                        {1, SwitchType.Enabled},
                                                        {0, SwitchType.Disabled}
                                                    }, 70, 3, 1);
                                                    
            // InOut is the target of two codes, 0 and 1. Output and Input take 2 and 3.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>{
                                                        {0, PinIoModeType.InOut},
                                                        {1, PinIoModeType.InOut},
                                                        {2, PinIoModeType.Output},
                                                        {3, PinIoModeType.Input}
                                                    }, 70, 1, 2);
                                                    
            // Six keys, skipping 4 and 5. 6 is the lone Floating key matching the leading value, 0
            // and 1 are OpenDrain, and 2, 3 and 7 are PullHigh.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>{
                                                        {0, PinInputType.OpenDrain},
                                                        {1, PinInputType.OpenDrain},
                                                        {2, PinInputType.PullHigh},
                                                        {3, PinInputType.PullHigh},
                                                        {6, PinInputType.Floating},
                                                        {7, PinInputType.PullHigh}
                                                    }, 70, 0, 3);
                                                    
            // Passes 70, 0, 3 like the PinInputType entry. Here 0 to 4 are Low and 5 alone is
            // High, and there is nothing for 6 or 7.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>{
                                                        {0, OutputInitialType.Low},
                                                        {1, OutputInitialType.Low},
                                                        {2, OutputInitialType.Low},
                                                        {3, OutputInitialType.Low},
                                                        {4, OutputInitialType.Low},
                                                        {5, OutputInitialType.High}
                                                    }, 70, 0, 3);

        }
    }
}
