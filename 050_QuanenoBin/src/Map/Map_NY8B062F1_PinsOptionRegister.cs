/*
 * Keeps the Map_NY8_PinsOptionRegister table except for PA4. PA4 gets a nested class that installs
 * its own PinInputType register. That register takes RegisterControl as its first argument and
 * maps 0 to HighLevelHold_M1 and 1 to RegisterControl.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal class Map_NY8B062F1_PinsOptionRegister
        : Map_NY8_PinsOptionRegister
    {
        #region Constructors

        internal Map_NY8B062F1_PinsOptionRegister()
        {
            this[PinType.PA4] = new Map_NY8B062F1_PA4_OptionRegister();
        }

        #endregion

        #region Base

        internal class Map_NY8B062F1_PA4_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PA4_OptionRegister
        {
            internal Map_NY8B062F1_PA4_OptionRegister()
            {
                // The map and first argument match the PA3 register in
                // Map_NY8A054E1_PinsOptionRegister, but this one passes 1, 2, 1 in place of 7, 8,
                // 1.
                this[OptionItem.PinInputType] = new Core.Register<PinInputType>(
                    PinInputType.RegisterControl,
                    new System.Collections.Generic.Dictionary<int, PinInputType>()
                    {
                    {0, PinInputType.HighLevelHold_M1},
                    {1, PinInputType.RegisterControl},
                    },
                    1,
                    2, 1
                );
            }
        }

        #endregion
    }
}
