/*
 * Reacts to a pin's IO mode change by re-running the chain of pin, option and sentence rules for
 * that pin. It then refreshes that pin's output-signal entry in every step of sentence page 1.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 腳位模式改變
    /// </summary>
    internal class NY3CBRule_IOModeChanged : AbstractPinRule<PinIoModeType>
    {
        public NY3CBRule_IOModeChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;

            NY3Pin pin;
            // If the project has no such pin, nothing is changed and no rule runs.
            if (!OptionFactory.TryGetPin(Project.Pins, Pin, out pin))
            {
                return;
            }

            NY3CBRule.PIN_OutputSignalRule(option, pin);
            NY3CBRule.PIN_SinkCurrentRule(pin);
            NY3CBRule.PIN_OutputTypeRule(pin, Project);
            NY3CBRule.PIN_InputTypeRule(pin, option);
            NY3CBRule.PIN_TriggerFunctionRule(pin, option);
            NY3CBRule.PIN_DebounceRule(pin, option);
            NY3CBRule.PIN_TriggerModeRule(pin, option);
            // The reset rule is run for PinA3 whichever pin changed.
            NY3CBRule.PIN_ResetOnOffRule(Project, PinType.PinA3);
            NY3CBRule.SENTENCE_PIN_RangeRule(Pin, Project);
            NY3CBRule.OPTION_ToggleOnOffRule(Project);
            NY3CBRule.OPTION_OneWireRule(Project);
            NY3CBRule.SentenceRule(Project);

            // Only sentence page 1 is refreshed here; the pin's OutputSignalEnabled flag is copied
            // into each step.
            foreach (NY3Step step in Project.Sentences[StepTableType.SentencePage1])
            {
                GlobalRule_NY3B.ModifyOutputSignalList_1(Project.Chip.ICSeries, step, pin);
                step.OutputSignal[Pin].Enabled = pin.OutputSignalEnabled;
                // A disabled entry is cleared to None, so no step keeps a signal the pin no longer
                // offers.
                if (!step.OutputSignal[Pin].Enabled)
                {
                    step.OutputSignal[Pin].Value = StepOutputSignalType.None;
                }
            }
        }
    }
}
