/*
 * Re-applies the NY3 rules tied to the mode switch after it changes. Project-wide rules for the
 * mode key, toggle, second sentence table, step table, POP interrupt, POP range and invert run
 * first. Then each pin gets its second-set trigger-mode and debounce rules, its sentence-range
 * rule and its reset rule.
 */
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3WARule_ModeSwitchChanged : AbstractRule<SwitchType>
    {
        public NY3WARule_ModeSwitchChanged(QSpeechProject project) : base(project)
        {

        }

        public override void Excuse()
        {
            var option = (NY3Option)Project.Option;
            NY3WARule.OPTION_ModeSwitchKeyRule(Project);
            NY3WARule.OPTION_ToggleOnOffRule(Project);
            NY3WARule.Sentence2ndRule(Project);
            NY3WARule.OKYStepTableRule(Project);
            NY3WARule.OPTION_POPInterrupt_2ndRule(option);
            // KD5 Rule:
            NY3WARule.POPRangeRule(Project);
            NY3WARule.InvertRule(Project);
            // Only turning the switch on also runs the step invert rule on STEP0 of the second
            // sentence page. Turning it off skips that step.
            if (Value == SwitchType.ON)
            {
                NY3WARule.StepInvertRule(Project.Sentences_Page2[StepTableType.STEP0]);

            }

            // Every pin is cast to NY3Pin, so a pin of another type throws InvalidCastException.
            foreach (var pin in Project.Pins.Select(kvp => (NY3Pin)kvp.Value))
            {
                NY3WARule.PIN_TriggerMode_2ndRule(pin, option);
                NY3WARule.PIN_Debounce_2ndRule(pin, option);
                NY3WARule.SentenceRangeRule(pin, Project);
                NY3WARule.PIN_ResetOnOffRule(pin, Project);
            }


        }
    }
}
