/*
 * Re-applies the NY4 rules after one of the two OKY select options, Oky1Select or Oky2Select, is
 * switched. The changed option's input rule runs, then the other select option's rule, then the
 * remaining option-level rules and the table random rule. The select option's key pin then gets
 * the full per-pin rule chain, followed by the sentence, POP range and step table rules. At the
 * end, the pin's two ranges are reset against the sentence list of the chosen step table type, on
 * page one and on page two.
 */
using Quaneno.Bin.Core.Options;


namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_OkySelectChanged : AbstractRule<Bin.Core.Options.SwitchType>
    {
        public NY4PlusRule_OkySelectChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (this.Project.Option as NY4Option);

            if (option.Oky1Select.Equals(this.Option))
            {
                NY4PlusRule.OPTION_Oky1Select_InputRule(this.Project);
            }
            if (option.Oky2Select.Equals(this.Option))
            {
                NY4PlusRule.OPTION_Oky2Select_InputRule(this.Project);
            }
            // Each select option triggers the other's rule: an Oky2Select change re-checks
            // Oky1Select, and the reverse.
            if (option.Oky2Select.Equals(this.Option))
            {
                NY4PlusRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
            }
            if (option.Oky1Select.Equals(this.Option))
            {
                NY4PlusRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
            }

            NY4PlusRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ModeSwitchRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_PauseResumeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ResetRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_TableRandomRule(option);

            // Defaults to the Oky1Select pin with STEP; only an Oky2Select change swaps in its pin
            // and OKY.
            StepTableType type = StepTableType.STEP;
            var pin = (this.Project.Pins[option.Oky1Select.Key.Value] as NY4Pin);

            if (option.Oky2Select.Equals(this.Option))
            {
                pin = (this.Project.Pins[option.Oky2Select.Key.Value] as NY4Pin);
                type = StepTableType.OKY;
            }

            NY4PlusRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_DebounceRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_InputTypeRule(pin, option, this.Project);
            NY4PlusRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_OKYResetOnOffRule(pin, this.Project);
            NY4PlusRule.PIN_LevelSequentialRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_EdgeLoopRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_LoopEndRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.POPRangeRule(this.Project);
            // Unlike the other range checks in these rules, this one passes the project's
            // RuleEnable flag instead of false.
            NY4PlusRule.SentenceRangeRule(pin, this.Project, this.Project.RuleEnable);
            NY4PlusRule.SentenceRule(this.Project);
            NY4PlusRule.Sentence2ndRule(this.Project);
            NY4PlusRule.OKYStepTableRule(this.Project);

            // The sentence type of both ranges is set only when the switch goes On. When it is
            // Off, the ranges keep their type, yet ResetRangeList still runs below with the type
            // picked above.
            if (this.Value == SwitchType.On)
            {
                pin.Range.SentenceType.Value = type;
                pin.Range_2nd.SentenceType.Value = type;
            }
            // Example: after Oky2Select goes On, both ranges take OKY. Each is then reset with the
            // maximum and current sentence count of the OKY table on its own page.
            NY4PlusRule.ResetRangeList(pin.Range, this.Project.Sentences[type].MaxSentenceCount, this.Project.Sentences[type].SentenceCollection.Count);
            NY4PlusRule.ResetRangeList(pin.Range_2nd, this.Project.Sentences_Page2[type].MaxSentenceCount, this.Project.Sentences_Page2[type].SentenceCollection.Count);
        }
    }
}
