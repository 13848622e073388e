using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// Reacts when the mode-switch input pin moves from ExValue to Value, and only while the mode
    /// switch is on.
    /// </summary>
    internal class NY3DBRule_ModeSwitchInputChanged : AbstractRule<PinType>
    {
        public NY3DBRule_ModeSwitchInputChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = (NY3Option)Project.Option;
            if (option.ModeSwitch.Value == SwitchType.ON)
            {

                NY3DBRule.OPTION_MotorRecoverRule(Project);
                NY3DBRule.OPTION_SpecialSCRule(Project);
                NY3DBRule.OPTION_ToggleOnOffRule(Project);

                // The previous pin is re-evaluated first, so it loses the mode-switch role before
                // the new pin takes it; an absent old pin is skipped, an absent new pin ends the rule.
                if (OptionFactory.TryGetPin<NY3Pin>(Project.Pins, ExValue, out var pinEx))
                {
                    NY3DBRule.PIN_IOModeRule(pinEx, option);
                    NY3DBRule.PIN_TriggerModeRule(pinEx, option);
                    NY3DBRule.PIN_TriggerMode_2ndRule(pinEx, option);
                    NY3DBRule.SENTENCE_PIN_RangeRule(pinEx.PinType, Project);
                }

                if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, Value, out var pin))
                    return;

                NY3DBRule.PIN_IOModeRule(pin, option);
                pin.IO.Value = PinIoModeType.Input;

                // The pin is made an input before the check, so the trigger rules run even for a
                // pin the IO rule left as an output; it stays an input afterwards.
                if (pin.IO.Value == PinIoModeType.Input)
                {
                    NY3DBRule.PIN_TriggerModeRule(pin, option);
                    NY3DBRule.PIN_TriggerMode_2ndRule(pin, option);
                    NY3DBRule.SENTENCE_PIN_RangeRule(pin.PinType, Project);
                }

                // Step table and ROM size are recomputed after the pin is fixed as input, because
                // both may depend on it.
                pin.IO.Value = PinIoModeType.Input;
                NY3DBRule.OKYStepTableRule(Project);
                Project.CaculateTotalRomSize();
            }
        }
    }
}
