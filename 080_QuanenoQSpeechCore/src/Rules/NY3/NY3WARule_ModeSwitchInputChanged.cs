/*
 * Moves the mode-switch key from one pin to another while the mode switch is on. The previous pin
 * (ExValue) has its IO mode, both trigger modes and its sentence range re-evaluated. The new pin
 * (Value) is then forced to output mode. With the switch off, nothing changes.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3WARule_ModeSwitchInputChanged : AbstractRule<PinType>
    {
        public NY3WARule_ModeSwitchInputChanged(QSpeechProject project) : base(project)
        {

        }

        public override void Excuse()
        {
            var option = (NY3Option)Project.Option;
            if (option.ModeSwitch.Value == SwitchType.ON)
            {
                NY3WARule.OPTION_ToggleOnOffRule(Project);
                //  Switch the mode key input from ExValue to KD0X	
                var pin = (NY3Pin)Project.Pins[ExValue];
                NY3WARule.PIN_IOModeRule(pin, option);
                NY3WARule.PIN_TriggerModeRule(pin, option);
                NY3WARule.PIN_TriggerMode_2ndRule(pin, option);
                NY3WARule.SentenceRangeRule(pin, Project);
                pin = (NY3Pin)Project.Pins[Value];
                NY3WARule.PIN_IOModeRule(pin, option);
                // Trigger and range rules run on the new pin only if the IO rule already left it
                // as output. It is set to output after this either way.
                if (pin.IO.Value == PinIoModeType.PIN_OUTPUT)
                {
                    NY3WARule.PIN_TriggerModeRule(pin, option);
                    NY3WARule.PIN_TriggerMode_2ndRule(pin, option);
                    NY3WARule.SentenceRangeRule(pin, Project);
                }
                pin.IO.Value = PinIoModeType.PIN_OUTPUT;
            }

        }
    }
}
