/*
 * Re-applies rules after the internal feedback switch changes, centred on pin P1. It needs an
 * NY2Option and a P1 entry that is an NY2Pin. It updates the feedback key and P1's output type,
 * re-runs the UH trigger, output signal and sentence range rules for every NY2 pin, then rebuilds
 * P1's output-signal list in each main-table step.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Factory;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2AARule_InternalFeedback_Changed : AbstractRule<SwitchType>
    {
        public NY2AARule_InternalFeedback_Changed(QToneProject project) : base(project)
        {

        }
        public override void Excuse()
        {
            var option = this.Project.Option as NY2Option;
            var pin1 = this.Project.Pins.ContainsKey(PinType.P1) ? this.Project.Pins[PinType.P1] as NY2Pin : null;
            if (option != null && pin1 != null)
            {
                NY2AARule.OPTION_InternalFeedback_Key_Rule(option);
                NY2AARule.PIN_OutputType_Rule(option, pin1);
                foreach (var pin in this.Project.Pins.Select(localPin => localPin.Value).OfType<NY2Pin>())
                {
                    NY2AARule.PIN_TriggerMode_UH_Rule(option, pin);
                    NY2AARule.OutputSignal_Rule(option, pin);
                    NY2AARule.SENTENCE_SentenceRange_Rule(option, pin);
                }
                foreach (var step in this.Project.Sentences[StepTableType.Main])
                {
                    GlobalRule.ModifyOutputSignalList(this.Project.Chip.ICSeries, step, pin1, option.InternalFeedback.Value == SwitchType.OFF && pin1.PinType == PinType.P1);
                    // The condition groups as (neither enable flag set) or (current value missing
                    // from the rebuilt list). Either case resets the step's P1 value to None.
                    if (!pin1.OutputSignalEnabled2 && !pin1.OutputSignalEnabled || !step.OutputSignal[pin1.PinType].List.ContainsKey(step.OutputSignal[pin1.PinType].Value))
                    {
                        step.OutputSignal[pin1.PinType].Value = StepOutputSignalType.None;
                    }
                }
            }
        }


    }
}
