/*
 * Keeps the Map_NY8_PinsOptionRegister table except for PA3. PA3's entry becomes a nested class
 * that installs its own PinInputType register. That register takes RegisterControl as its first
 * argument and maps 0 to HighLevelHold_M1 and 1 to RegisterControl.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal class Map_NY8A054E1_PinsOptionRegister
        : Map_NY8_PinsOptionRegister
    {
        #region Constructors

        internal Map_NY8A054E1_PinsOptionRegister()
        {
            this[PinType.PA3] = new Map_NY8A054E1_PA3_OptionRegister();
        }

        #endregion

        #region Base

        internal class Map_NY8A054E1_PA3_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PA3_OptionRegister
        {
            internal Map_NY8A054E1_PA3_OptionRegister()
            {
                // The remaining arguments 7, 8, 1 match the ones the PB3 register in
                // Map_NY8A051L_PinsOptionRegister passes.
                this[OptionItem.PinInputType] = new Core.Register<PinInputType>(
                    PinInputType.RegisterControl,
                    new System.Collections.Generic.Dictionary<int, PinInputType>()
                    {
                    {0, PinInputType.HighLevelHold_M1},
                    {1, PinInputType.RegisterControl},
                    },
                    7,
                    8, 1
                );
            }
        }

        #endregion
    }
}
