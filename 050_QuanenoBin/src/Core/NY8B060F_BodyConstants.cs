using System;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY8B060F_BodyConstants : NY8B062F1_BodyConstants
    {
        /// <summary>
        /// PWM3OutputPin is declared with OptionItem.Pwm2OutputPin, the same option item as
        /// PWM2OutputPin in this array.
        /// </summary>
        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister =>
            new[] { PWM2OutputPin, PWM3OutputPin, IROutputPin, InputVoltageSchmittTrigger };

        protected virtual Tuple<OptionItem, BaseRegister> PWM3OutputPin =>
            Tuple.Create<OptionItem, BaseRegister>(OptionItem.Pwm2OutputPin, new Register<PinType>(PinType.PA2, new System.Collections.Generic.Dictionary<int, PinType>
            {
                {0, PinType.PB1},
                {1, PinType.PA2},
            }, 12, 5, 1));
    }
}
