/*
 * Placeholder voice option that has no rules, does nothing when the rules table changes and
 * reports a play time of zero.
 */
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class NullOption : NotifyData, IOption<Voice_Section>
    {
        public Voice_Section Section { get; }

        public void ChangeRuleTable(RulesTable ruleTable)
        {
        }

        public int GetVoicePlayTime(Voice_Section section) => 0;

        internal NullOption(Voice_Section section, RulesTable ruleTable)
        {
            this.Section = section;
        }
    }
}
