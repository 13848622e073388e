/*
 * Chip settings that extend the NY8B062F1 settings with a PWM3 output-pin field and place it in
 * the special-register list next to the inherited entries.
 */
using System;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY8B060F_BodyConstants : NY8B062F1_BodyConstants
    {
        /// <summary>
        /// PWM3OutputPin (word 12 bit 5: 1 is PA2, 0 is PB1) sits beside PWM2OutputPin (bit 6).
        /// </summary>
        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister =>
            new[] { PWM2OutputPin, PWM3OutputPin, IROutputPin, InputVoltageSchmittTrigger };

        /// <summary>
        /// Virtual so a derived chip can remap PWM3 without restating the list above, which calls
        /// this getter on every read.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> PWM3OutputPin =>
            Tuple.Create<OptionItem, BaseRegister>(OptionItem.Pwm3OutputPin, new Register<PinType>(PinType.PA2, new System.Collections.Generic.Dictionary<int, PinType>
            {
                {0, PinType.PB1},
                {1, PinType.PA2},
            }, 12, 5, 1));
    }
}
