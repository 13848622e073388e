/*
 * Extends NY8B062E_BodyConstants for one chip body by pairing option items with the pin registers
 * for PWM1, PWM5 and IR output, and by extending the inherited pin option list. GetSpecialRegister
 * reads the virtual pin properties at call time, so a subclass override changes what the array
 * holds.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    class NY8B062F1_BodyConstants : NY8B062E_BodyConstants
    {
        /// <summary>
        /// Each read builds a new array and new register objects, and callers see the pairs in this
        /// order.
        /// </summary>
        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister 
        {
            get
            {
                return new Tuple<OptionItem, BaseRegister>[] { PWM1OutputPin,
                                                   PWM2OutputPin,
                                                   PWM4OutputPin,
                                                   PWM5OutputPin,
                                                   IROutputPin,
                                                   InputVoltageSchmittTrigger,
                                                  };
            }
        }

        protected virtual Tuple<OptionItem, BaseRegister> PWM1OutputPin
        {
            get
            {
                // The cast to BaseRegister makes Tuple.Create infer Tuple<OptionItem,
                // BaseRegister>. Without it, the inferred Register<PinType> tuple would not
                // convert to the property type.
                return Tuple.Create(OptionItem.PwmOutputPin, (BaseRegister)new Register<PinType>(PinType.PB3, new Dictionary<int, PinType>()
                {
                    {0,PinType.GND},
                    {1,PinType.PB3}
                }, 1, 1, 1));
            }
        }

        protected virtual Tuple<OptionItem, BaseRegister> PWM5OutputPin
        {
            get
            {
                // GND is passed first and also sits under keys 0 and 3. Only keys 1 and 2 map to
                // port pins, PB3 and PB0.
                return Tuple.Create(OptionItem.Pwm5OutputPin, (BaseRegister)new Register<PinType>(PinType.GND, new Dictionary<int, PinType>()
                {
                    {0,PinType.GND},
                    {1,PinType.PB3},
                    {2,PinType.PB0},
                    {3,PinType.GND}
                }, 1, 0, 2));
            }
        }

        protected virtual Tuple<OptionItem, BaseRegister> IROutputPin
        {
            get
            {
                return Tuple.Create(OptionItem.IROutputPin, (BaseRegister)new Register<PinType>(PinType.PB1, new Dictionary<int, PinType>()
                {
                    {0,PinType.PB1},
                    {1,PinType.PA3}
                }, 0, 12, 1));
            }
        }

        public override OptionItem[] PinOptions
        {
            get
            {
                return OptionsAddSynthesis(base.PinOptions, new OptionItem[] { OptionItem.PinInputType });
            }
        }

        public override bool ChangeInputHighVoltageDisplay => true;
    }
}
