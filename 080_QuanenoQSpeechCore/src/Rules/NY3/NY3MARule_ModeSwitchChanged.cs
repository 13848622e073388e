/*
 * Reapplies NY3 rules after the mode switch option changes. The project-level rules for mode
 * switch, toggle on/off, second-page sentences, OKY step table, POP interrupt and POP range run
 * first. Then each pin gets its second trigger mode, second debounce, sentence range and reset
 * rules.
 */
using System.Linq;
using Quaneno.QSpeech.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Tools;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3MARule_ModeSwitchChanged : AbstractRule<SwitchType>
    {
        public NY3MARule_ModeSwitchChanged(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)this.Project.Option;
            NY3MARule.OPTION_ModeSwitchRule(this.Project);
            NY3MARule.OPTION_ToggleOnOffRule(this.Project);
            NY3MARule.Sentence2ndRule(this.Project);
            NY3MARule.OKYStepTableRule(this.Project);
            NY3MARule.OPTION_POPInterrupt_2ndRule(option);
            NY3MARule.POPRangeRule(this.Project);
            // The project-wide rules finish before this per-pin loop; each Pins value is cast to
            // NY3Pin, which throws if one is not.
            foreach (NY3Pin pin in this.Project.Pins.Select(kvp => (NY3Pin)kvp.Value))
            {
                NY3MARule.PIN_TriggerMode_2ndRule(pin, option);
                NY3MARule.PIN_Debounce_2ndRule(pin, option);
                NY3MARule.SentenceRangeRule(pin, this.Project);
                NY3MARule.PIN_ResetOnOffRule(pin, this.Project);
            }
        }
    }
}
