/*
 * Replaces the PB3 entry of the inherited pin map with a register that adds its own pin input type
 * setting; every other pin keeps the register the base constructor placed.
 */
namespace Quaneno.Bin.Map
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using System.Collections.Generic;

    internal class Map_NY8A050E1_PinsOptionRegister : Map_NY8_PinsOptionRegister
    {
        internal Map_NY8A050E1_PinsOptionRegister()
        {
            // The base constructor has already filled the map, so this assignment replaces its PB3
            // entry.
            this[PinType.PB3] = new Map_NY8A050E1_PB3_OptionRegister();
        }

        internal class Map_NY8A050E1_PB3_OptionRegister : Map_NY8_PB3_OptionRegister
        {
            internal Map_NY8A050E1_PB3_OptionRegister()
            {
                // Raw value 0 maps to HighLevelHold_M1 and 1 to RegisterControl. RegisterControl
                // is also the first constructor argument.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.RegisterControl, new Dictionary<int, PinInputType> {
                    { 
                        0,
                        PinInputType.HighLevelHold_M1
                    },
                    { 
                        1,
                        PinInputType.RegisterControl
                    }
                    }, 7, 8, 1);
            }
        }
    }
}
