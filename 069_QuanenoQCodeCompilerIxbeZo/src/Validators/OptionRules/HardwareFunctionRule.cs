/*
 * Checks hardware-function options against the selected body. The voice output option and the two
 * hardware PWM options are each validated only when set. Every problem is added to the error
 * collector at that option's location.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Validators.OptionRules
{
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.IxbeZo.Model;
    using Quaneno.QCode.Compiler.Util;

    internal class HardwareFunctionRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if(option.IsOptionSet(OptionId.SetVoiceOut))
            {
                validateVoiceOutput(ec, option);
            }
            if(option.IsOptionSet(OptionId.HardwarePwm1))
            {
                // PWM1 is checked against the pins of port M1, and PWM2 against the pins of port
                // M3.
                validateHwPwmPort(ec, option, MicronPort.M1, OptionId.HardwarePwm1);
            }
            if(option.IsOptionSet(OptionId.HardwarePwm2))
            {
                validateHwPwmPort(ec, option, MicronPort.M3, OptionId.HardwarePwm2);
            }
        }

        private void validateVoiceOutput(IErrorCollect ec, QCodeOption option)
        {
            // With no body selected, or a body that supports the speaker, any voice output passes;
            // otherwise only the SPK and SPKA outputs are reported.
            if(option.Body == null || option.Body.Supports(HardwareFunction.Speaker))
            {
                return;
            }
            var voiceOut = option.VoiceOutput;
            if(voiceOut == VoiceOutput.SPK || voiceOut == VoiceOutput.SPKA)
            {
                ec.Add(option.GetOptionLocation(OptionId.SetVoiceOut), QCodeErrorId.HARDWARE_NOT_SUPPORTED_VALUE, OptionId.SetVoiceOut.QcText(), voiceOut.QcText());
            }
        }

        private void validateHwPwmPort(IErrorCollect ec, QCodeOption option, MicronPort port, OptionId id)
        {
            // A PWM option needs a body that is set and is a mask ROM with pin data; anything else
            // is reported, and the pin check is skipped.
            if(!option.IsOptionSet(OptionId.Body) || !(option.Body is IMicronMaskRom))
            {
                ec.Add(option.GetOptionLocation(id), QCodeErrorId.HARDWARE_NOT_SUPPORTED, id.QcText());
                return;
            }

            var pins = (option.Body as IMicronMaskRom).Pins.Where(pin => pin.Port == port);
            // All returns true on an empty sequence, so a port with no pins at all is reported
            // just like a port whose pins all lack PWM.
            if(pins.All(pin => !pin.Supports(MicronPinFunction.Pwm)))
            {
                ec.Add(option.GetOptionLocation(id), QCodeErrorId.HARDWARE_NOT_SUPPORTED, id.QcText());
            }
        }
    }
}
