/*
 * Moves the special SC input to another pin while the option is on. First the options that share
 * pins are reapplied. Then the previous pin and the new pin each get their IO mode, trigger modes
 * and input type re-derived.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_SpecialSCInputChanged : AbstractRule<PinType>
    {
        public NY3DBRule_SpecialSCInputChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = (NY3Option)Project.Option;
            // With special SC off, a change of its input pin does nothing.
            if (option.SpecialSC.Value == SwitchType.ON)
            {
                NY3DBRule.OPTION_MotorRecoverRule(Project);
                NY3DBRule.OPTION_ModeSwitchRule(Project);
                NY3DBRule.OPTION_ToggleOnOffRule(Project);
                NY3DBRule.OPTION_OneWireRule(Project);
                NY3DBRule.OPTION_InternalFeedbackRule(option);
                NY3DBRule.OPTION_OKY1Sentence(Project);

                // The old pin is handled first, so its IO, trigger and input type are recalculated
                // without the special SC role; the method returns early if the new pin is absent.
                if (OptionFactory.TryGetPin<NY3Pin>(Project.Pins, ExValue, out var pinEx))
                {
                    NY3DBRule.PIN_IOModeRule(pinEx, option);
                    NY3DBRule.PIN_TriggerModeRule(pinEx, option);
                    NY3DBRule.PIN_TriggerMode_2ndRule(pinEx, option);
                    NY3DBRule.PIN_InputTypeRule(pinEx, option);
                }

                if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, Value, out var pin))
                    return;

                NY3DBRule.PIN_IOModeRule(pin, option);

                // The new pin gets its trigger and input type rules only when the IO rule leaves
                // it as an input.
                if (pin.IO.Value == PinIoModeType.Input)
                {
                    NY3DBRule.PIN_TriggerModeRule(pin, option);
                    NY3DBRule.PIN_TriggerMode_2ndRule(pin, option);
                    NY3DBRule.PIN_InputTypeRule(pin, option);
                }

                // The new pin ends as an input anyway, even when the IO rule chose output and the
                // trigger rules were skipped.
                pin.IO.Value = PinIoModeType.Input;
            }
        }
    }
}
