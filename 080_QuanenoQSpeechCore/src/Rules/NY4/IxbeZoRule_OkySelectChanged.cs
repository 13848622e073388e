/*
 * Re-checks the rules after Oky1Select or Oky2Select changes, with this.Option telling which one
 * changed. It runs the changed select's input rule and the other select's rule, then the
 * option-level and table random rules. It then looks up the changed select's key pin and runs its
 * per-pin, POP, range and sentence rules. When the new value is A, the pin's Range and Range_2nd
 * are pointed at the matching step table, OKY1 or OKY2. Both ranges are then reset against that
 * table's page 1 and page 2 counts.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System;
using Quaneno.Bin.Core;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// 【Excuuse】Okay select変更による影響
    /// okay1,okay2
    /// </summary>
    /// <remarks>
    /// 【タイミング】各okay selectの変更時
    /// </remarks>
    class IxbeZoRule_OkySelectChanged :
        AbstractRule<SwitchType>
    {
        /// <summary>
        /// 【Initialize】
        /// </summary>
        /// <param name="project"></param>
        public IxbeZoRule_OkySelectChanged(
            QSpeechProject project) :
            base(project)
        {
        }

        /// <summary>
        /// 【Excuse】ルールエンジンを実行します
        /// </summary>
        public override void Excuse()
        {
            // The cast assumes the project's option is an NY4Option.
            NY4Option option = (NY4Option)this.Project.Option;
            // Each select's input rule runs only when that select raised the change.
            if (option.Oky1Select.Equals(this.Option))
            {
                IxbeZoRule.OPTION_Oky1Select_InputRule(this.Project);
            }
            if (option.Oky2Select.Equals(this.Option))
            {
                IxbeZoRule.OPTION_Oky2Select_InputRule(this.Project);
            }
            // The other select's rule is re-checked: Oky1SelectRule when Oky2Select changed, and
            // Oky2SelectRule when Oky1Select changed.
            if (option.Oky2Select.Equals(this.Option))
            {
                IxbeZoRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
            }
            if (option.Oky1Select.Equals(this.Option))
            {
                IxbeZoRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
            }

            IxbeZoRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_ModeSwitchRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_PauseResumeRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_ResetRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);
            // The table random rule takes only the option and runs after all the select and switch
            // rules.
            IxbeZoRule.OPTION_TableRandomRule(option);

            // OKY1 is the default, so any change not raised by Oky2Select uses the OKY1 table.
            var tabletype = StepTableType.OKY1;

            NY4Pin pin;
            // The pin of the key that changed is looked up; if it is missing, the rule stops.
            if (!OptionFactory.TryGetPin<NY4Pin>(this.Project.Pins, option.Oky2Select.Equals(this.Option) ? option.Oky2Select.Key.Value : option.Oky1Select.Key.Value, out pin))
                return;

            // When Oky2Select changed, the table type becomes OKY2. For example, Oky2Select set to
            // A later points both ranges at OKY2.
            if (option.Oky2Select.Equals(this.Option))
            {
                if (!OptionFactory.TryGetPin<NY4Pin>(this.Project.Pins, option.Oky2Select.Key.Value, out pin))
                    return;

                tabletype = StepTableType.OKY2;
            }

            IxbeZoRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option, null);
            IxbeZoRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_DebounceRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_InputTypeRule(pin, option, this.Project);
            IxbeZoRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_OKYResetOnOffRule(pin, this.Project);
            IxbeZoRule.PIN_LevelSequentialRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_EdgeLoopRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_LoopEndRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.POPRangeRule(this.Project);
            // Only this range check passes Project.RuleEnable; the other rule classes pass false.
            IxbeZoRule.SentenceRangeRule(pin, this.Project, this.Project.RuleEnable);
            IxbeZoRule.SentenceRule(this.Project);
            IxbeZoRule.Sentence2ndRule(this.Project);
            IxbeZoRule.OKYStepTableRule(this.Project);

            // For values other than A, the pin keeps its current SentenceType, but the resets
            // below still use tabletype.
            if (this.Value == SwitchType.A)
            {
                pin.Range.SentenceType.Value = tabletype;
                pin.Range_2nd.SentenceType.Value = tabletype;
            }

            // The page 1 range is reset using the table's maximum sentence count and its current
            // number of sentences.
            IxbeZoRule.ResetRangeList(
                pin.Range,
                this.Project.Sentences[tabletype].MaxSentenceCount,
                this.Project.Sentences[tabletype].SentenceCollection.Count);
            // The page 2 range is reset the same way from Sentences_Page2, which has its own
            // counts.
            IxbeZoRule.ResetRangeList(
                pin.Range_2nd,
                this.Project.Sentences_Page2[tabletype].MaxSentenceCount,
                this.Project.Sentences_Page2[tabletype].SentenceCollection.Count);
        }
    }
}
