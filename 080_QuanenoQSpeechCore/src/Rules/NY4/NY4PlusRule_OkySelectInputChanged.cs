/*
 * Handles a change of the input pin assigned to one of the two OKY selects. Excuse checks which
 * select's key equals the changed Option and runs ChangedAction only when that select is enabled,
 * then runs the other select's option rule. ChangedAction re-runs the full chain of pin rules on
 * the pin under ExValue and then on the pin under Value, re-runs the option rules, and finally
 * resets that second pin's sentence ranges against the step table chosen for the select. Nothing
 * happens when the matching select is disabled.
 */
using Quaneno.Bin.Core.Options;
using System;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_OkySelectInputChanged : AbstractRule<PinType>
    {
        public NY4PlusRule_OkySelectInputChanged(QSpeechProject project)
            : base(project)
        {
        }
        public override void Excuse()
        {
            NY4Option option = (NY4Option)this.Project.Option;
            // The two checks are independent. If both keys equal Option, both branches run and
            // ChangedAction runs twice.
            if (option.Oky1Select.Key.Equals(this.Option))
            {
                if (option.Oky1Select.Value == SwitchType.Enable)
                {
                    this.ChangedAction(option);
                    // The Oky2 option rule runs after both pins and the option rules have been
                    // updated, not before.
                    NY4PlusRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
                }
            }
            if (option.Oky2Select.Key.Equals(this.Option))
            {
                if (option.Oky2Select.Value == SwitchType.Enable)
                {
                    this.ChangedAction(option);
                    NY4PlusRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
                }
            }

        }

        /// <summary>
        /// The step table defaults to Sentence with Oky1's switch value. When Oky2's key equals
        /// Option, the table becomes Sentence_2 and Oky2's value is used, so if both keys match,
        /// the Oky2 settings win.
        /// </summary>
        private void ChangedAction(NY4Option option)
        {
            StepTableType stepTableType = StepTableType.Sentence;
            SwitchType Value = option.Oky1Select.Value;
            if (option.Oky2Select.Key.Equals(base.Option))
            {
                stepTableType = StepTableType.Sentence_2;
                Value = option.Oky2Select.Value;
            }

            // The pin under ExValue goes through the whole pin rule chain first. Each pin's chain
            // ends with its sentence range rule and then the OKY step table rule.
            NY4Pin pin = (NY4Pin)this.Project.Pins[this.ExValue];
            NY4PlusRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option, null);
            NY4PlusRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_OKYResetOnOffRule(pin, this.Project);
            NY4PlusRule.PIN_LevelSequentialRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_EdgeLoopRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_LoopEndRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_InputTypeRule(pin, option, this.Project);
            NY4PlusRule.PIN_OutputTypeRule(pin, this.Project);
            NY4PlusRule.PIN_DebounceRule(this.Project.Chip.Value, pin, option);
            // The project's RuleEnable flag is passed through here, whereas the pause/resume and
            // volume select handlers pass false.
            NY4PlusRule.SentenceRangeRule(pin, this.Project, this.Project.RuleEnable);
            NY4PlusRule.OKYStepTableRule(this.Project);

            // From here on, pin refers to the pin under Value, and it is this pin whose ranges are
            // updated at the end.
            pin = (NY4Pin)this.Project.Pins[this.Value];
            NY4PlusRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option, null);
            NY4PlusRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_OKYResetOnOffRule(pin, this.Project);
            NY4PlusRule.PIN_LevelSequentialRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_EdgeLoopRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_LoopEndRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_InputTypeRule(pin, option, this.Project);
            NY4PlusRule.PIN_OutputTypeRule(pin, this.Project);
            NY4PlusRule.PIN_DebounceRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.SentenceRangeRule(pin, this.Project, this.Project.RuleEnable);
            NY4PlusRule.OKYStepTableRule(this.Project);

            // The option rules run after both pins are settled. The Oky select rules are left out
            // of this list, because Excuse calls the other select's rule itself once this method
            // returns.
            NY4PlusRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ModeSwitchRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ResetRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_PauseResumeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);

            // Both the first and second ranges take the chosen step table as their sentence type,
            // but only when the chosen select's value is Enable.
            if (Value == SwitchType.Enable)
            {
                pin.Range.SentenceType.Value = stepTableType;
                pin.Range_2nd.SentenceType.Value = stepTableType;
            }
            // The ranges are reset whether or not the type was set, using the table's maximum
            // sentence count and its current sentence count. For example, with Sentence_2 chosen,
            // Range is reset against Sentences[Sentence_2] and Range_2nd against
            // Sentences_Page2[Sentence_2].
            NY4PlusRule.ResetRangeList(pin.Range, this.Project.Sentences[stepTableType].MaxSentenceCount, this.Project.Sentences[stepTableType].SentenceCollection.Count);
            NY4PlusRule.ResetRangeList(pin.Range_2nd, this.Project.Sentences_Page2[stepTableType].MaxSentenceCount, this.Project.Sentences_Page2[stepTableType].SentenceCollection.Count);


        }
    }
}
