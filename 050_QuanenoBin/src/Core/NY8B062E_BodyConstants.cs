/*
 * Chip settings on top of NY8B062D that add the PWM, PWM2, PWM4 and PWM5 output-pin options and
 * the input Schmitt trigger option, describe three special fields and switch the LVR voltages to
 * NY8B062ELvrList. The PWM2 and PWM4 pin fields both read word 12, so their raw bits sit side by
 * side in one configuration word.
 */
using System;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY8B062E_BodyConstants : NY8B062D_BodyConstants
    {
        public override OptionItem[] Options => OptionsAddSynthesis(base.Options, new[]
        {
            OptionItem.PwmOutputPin,
            OptionItem.Pwm2OutputPin,
            OptionItem.Pwm4OutputPin,
            OptionItem.Pwm5OutputPin,
            OptionItem.InputVoltageSchmittTrigger,
        });

        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister =>
            new[] { PWM2OutputPin, PWM4OutputPin, InputVoltageSchmittTrigger };

        /// <summary>
        /// Word 12 bit 6 set selects PB2, clear selects PA4.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> PWM2OutputPin =>
            Tuple.Create<OptionItem, BaseRegister>(OptionItem.Pwm2OutputPin, new Register<PinType>(PinType.PB2, new System.Collections.Generic.Dictionary<int, PinType>
            {
                {0, PinType.PA4},
                {1, PinType.PB2},
            }, 12, 6, 1));

        protected virtual Tuple<OptionItem, BaseRegister> PWM4OutputPin
        {
            get
            {
                // The key combines word 12 bit 5 and word 12 bit 7; keys 1 and 2 pick PA7 and PA3,
                // while keys 0 and 3, where both bits are equal, leave PWM4 on GND, which is also
                // the first argument.
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.Pwm4OutputPin, new MultiRegister<PinType>(PinType.GND, new System.Collections.Generic.Dictionary<int, PinType>
                {
                    {0, PinType.GND},
                    {1, PinType.PA7},
                    {2, PinType.PA3},
                    {3, PinType.GND},
                }, new[]
                {
                    new IntRegister(12, 5, 1),
                    new IntRegister(12, 7, 1),
                }));
            }
        }

        /// <summary>
        /// Word 7 bit 13: 1 enables the Schmitt trigger, 0 disables it.
        /// </summary>
        protected System.Tuple<OptionItem, BaseRegister> InputVoltageSchmittTrigger =>
            Tuple.Create<OptionItem, BaseRegister>(OptionItem.InputVoltageSchmittTrigger, new Register<SwitchType>(SwitchType.Enabled, new System.Collections.Generic.Dictionary<int, SwitchType>
            {
                {0, SwitchType.Disabled},
                {1, SwitchType.Enabled},
            }, 7, 13, 1));

        /// <summary>
        /// Same layout as the parent, word 6 from bit 6 and eight bits wide; only the voltage table
        /// differs.
        /// </summary>
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18, new NY8B062ELvrList().GetLvrVoltageList(ver, osc, instruction), 6, 6, 8);
        }
    }
}
