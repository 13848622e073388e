/*
 * Pairs a list rule option with a fixed NY3Section and, on every value change, passes that section
 * to the attached rule when it is a section rule.
 */
using Quaneno.QSpeech.Core.Rules;

namespace Quaneno.QSpeech.Core
{
    public class ListRuleOption_Section<T> : ListRuleOption<T>
    {
        public NY3Section Section { get; }
        internal ListRuleOption_Section(T value, bool enabled, ChipSeries series, ItemType optionType, NY3Section section, RulesTable ruleTable, bool ruleEnable = true)
            : base(value, enabled, series, optionType, ruleTable, ruleEnable)
        {
            this.Section = section;
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            // The section is assigned before the base handling, so the rule already holds this
            // option's section by then.
            if (this.OnValueChangeRule is AbstractSectionRule<T> rule)
            {
                rule.Section = this.Section;
            }
            base.OnValueChanged(exValue, value);
        }
    }
}
