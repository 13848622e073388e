/*
 * Reruns NY3 rules after the mode switch changes. The mode-switch input rule runs first, followed
 * by the motor-recover, special-SC and toggle options, the second sentence set with its POP
 * interrupt, and the POP range. Each pin then gets its second-set trigger, debounce and reset
 * rules, and the sentence ranges are applied to five fixed pins. The OKY step table and ROM total
 * come last, after every rule that can alter sentences.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3DBRule_ModeSwitchChanged : AbstractRule<SwitchType>
    {
        public NY3DBRule_ModeSwitchChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;

            NY3DBRule.OPTION_ModeSwitch_InputRule(Project);

            NY3DBRule.OPTION_MotorRecoverRule(Project);
            NY3DBRule.OPTION_SpecialSCRule(Project);
            NY3DBRule.OPTION_ToggleOnOffRule(Project);

            NY3DBRule.Sentence2ndRule(Project);
            NY3DBRule.OPTION_POPInterrupt_2ndRule(option);

            NY3DBRule.SENTENCE_POP_RangeRule(Project);

            // Iterates whatever pins GetPins returns, unlike the range rules below, which name
            // five fixed pins.
            foreach (var item in OptionFactory.GetPins<NY3Pin>(Project.Pins))
            {
                NY3DBRule.PIN_TriggerMode_2ndRule(item.Value, option);
                NY3DBRule.PIN_Debounce_2ndRule(item.Value, option);
                NY3DBRule.PIN_ResetOnOffRule(Project, item.Key);
            }

            NY3DBRule.SENTENCE_PIN_RangeRule(Quaneno.Bin.Core.Options.PinType.P10, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(Quaneno.Bin.Core.Options.PinType.P43, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(Quaneno.Bin.Core.Options.PinType.P11, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(Quaneno.Bin.Core.Options.PinType.P20, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(Quaneno.Bin.Core.Options.PinType.P41, Project);

            NY3DBRule.OKYStepTableRule(Project);

            Project.CaculateTotalRomSize();
        }
    }
}
