/*
 * Adds a fixed NY3Section to a rule option and hands it to section-aware rules before each run, so
 * they know which section the changed value belongs to.
 */
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Rules;

namespace Quaneno.QSpeech.Core
{
    public class RuleOption_Section<T> : RuleOption<T>
    {
        public NY3Section Section { get; }


        internal RuleOption_Section(T value, bool enabled, ChipSeries series, ItemType optionType,NY3Section section, RulesTable ruleTable, bool ruleEnable = true) : 
            base(value, enabled, series, optionType, ruleTable,ruleEnable)
        {
            Section = section;
        }

        /// <summary>
        /// Section is assigned before the base method checks RuleEnable, so it is set even when the
        /// rule then does not run.
        /// </summary>
        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            if (BeforeValueChangeRule is AbstractSectionRule<T> rule)
            {
                rule.Section = Section;
            }
            base.OnBeforeValueChanged(exValue, value);
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            if (OnValueChangeRule is AbstractSectionRule<T> rule)
            {
                rule.Section = Section;
            }
            base.OnValueChanged(exValue, value);
        }
    }
}
