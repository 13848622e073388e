/*
 * When internal feedback changes, re-runs the anti-noise debounce rule, the IO-mode rule for A3
 * and B2, and the trigger-mode rule for A3 and B1. It then rechecks sentence pin ranges and output
 * signals for every pin. Finally it refreshes each pin's entry in every step of sentence page 1.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 內部回授改變法規
    /// </summary>
    internal class NY3CBRule_InternalFeedbackChanged : AbstractRule<InternalFeedbackType>
    {
        public NY3CBRule_InternalFeedbackChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;
            // The lookups below assume A3, B1 and B2 are present; a missing key throws.
            Dictionary<PinType, NY3Pin> pins = OptionFactory.GetPins<NY3Pin>(Project.Pins);

            NY3CBRule.OPTION_AntiNoiseDebounceRule(Project);
            NY3CBRule.PIN_IOModeRule(pins[PinType.PinA3], option);
            NY3CBRule.PIN_IOModeRule(pins[PinType.PinB2], option);
            NY3CBRule.PIN_TriggerModeRule(pins[PinType.PinA3], option);
            NY3CBRule.PIN_TriggerModeRule(pins[PinType.PinB1], option);

            // Pin-level rules run for all pins first; the step loop below then copies each pin's
            // OutputSignalEnabled flag into the steps.
            foreach (var item in pins)
            {
                NY3CBRule.SENTENCE_PIN_RangeRule(item.Key, Project);
                NY3CBRule.PIN_OutputSignalRule(option, item.Value);
            }

            foreach (NY3Step step in Project.Sentences[StepTableType.SentencePage1])
            {
                foreach (var item in pins)
                {
                    GlobalRule_NY3B.ModifyOutputSignalList_1(Project.Chip.ICSeries, step, item.Value);
                    step.OutputSignal[item.Key].Enabled = item.Value.OutputSignalEnabled;
                    // A disabled entry is reset to None, so no step keeps a signal its pin no
                    // longer offers.
                    if (!step.OutputSignal[item.Key].Enabled)
                    {
                        step.OutputSignal[item.Key].Value = StepOutputSignalType.None;
                    }
                }
            }
        }
    }
}
