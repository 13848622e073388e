/*
 * Reapplies the NY2BA rules that depend on the internal feedback switch. It updates the feedback
 * key option and P2's output type, then each NY2 pin's UH trigger mode, output signal and sentence
 * range. Finally it rebuilds P2's output signal list on every Main step and resets a value that is
 * no longer valid.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core.Factory;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    class NY2BARule_InternalFeedback_Changed : AbstractRule<SwitchType>
    {
        public NY2BARule_InternalFeedback_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {

            // All three tests must pass. Without an NY2 option or an NY2 P2 pin, the whole rule is
            // skipped, including the per-pin rules.
            if (Project.Option is NY2Option opt && Project.Pins.ContainsKey(PinType.P2) && Project.Pins[PinType.P2] is NY2Pin p2)
            {
                NY2BARule.OPTION_InternalFeedback_Key_Rule(opt);
                NY2BARule.PIN_OutputType_Rule(opt, p2);

                var pins = Project.Pins.Select(localPin => localPin.Value)
                    .OfType<NY2Pin>();

                foreach (var pin in pins)
                {
                    NY2BARule.PIN_TriggerMode_UH_Rule(opt, pin);
                    NY2BARule.OutputSignal_Rule(opt, pin);
                    NY2BARule.SENTENCE_SentenceRange_Rule(opt, pin);
                }

                foreach (var step in Project.Sentences[StepTableType.Main])
                {
                    // The flag passed is true only when internal feedback is OFF and p2 reports
                    // PinType.P2.
                    GlobalRule.ModifyOutputSignalList(Project.Chip.ICSeries, step, p2, opt.InternalFeedback.Value == SwitchType.OFF && p2.PinType == PinType.P2);
                    // && binds tighter than ||. The signal is reset to None when both of p2's
                    // enable flags are false, or when the step's current value is no longer a key
                    // of the refreshed list.
                    if (!p2.OutputSignalEnabled2 && !p2.OutputSignalEnabled || !step.OutputSignal[p2.PinType].List.ContainsKey(step.OutputSignal[p2.PinType].Value))
                    {
                        step.OutputSignal[p2.PinType].Value = StepOutputSignalType.None;
                    }
                }

            }
        }
    }
}
