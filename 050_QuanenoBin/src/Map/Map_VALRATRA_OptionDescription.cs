using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Display text for VALRATRA, keyed by enum value. Only IrTx and PWM Large get names here.
    /// </summary>
    internal class Map_VALRATRA_OptionDescription : absOptionDescription
    {
        internal Map_VALRATRA_OptionDescription()
        {
            this[OptionItem.PinIOMode] = new Dictionary<object, string> { 
                {PinIoModeType.IrTx, "IR_TX"}
            };

            // The enum value is Large, but the text shown is "Ultra".
            this[OptionItem.PWM] = new Dictionary<object, string> { 
                {PWMTypes.Large, "Ultra"}
            };
        }
    }
}
