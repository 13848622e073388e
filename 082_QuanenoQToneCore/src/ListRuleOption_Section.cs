/*
 * Ties a list option to a section and stamps it onto a section-type value-change rule before each
 * value change is passed to the base handling.
 */
using Quaneno.QTone.Core.Rules;

namespace Quaneno.QTone.Core
{
    public class ListRuleOption_Section<T> : ListRuleOption<T>
    {
        public NY2Section Section { get; }

        internal ListRuleOption_Section(T value, bool enabled, ChipSeries series, ItemType optionType, NY2Section section, Collection.RulesTable factory, bool ruleEnable = true)
            : base(value, enabled, series, optionType, factory, ruleEnable)
        {
            this.Section = section;
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            // A rule of any other type is passed on unchanged.
            if (this.OnValueChangeRule is AbstractSectionRule<T>)
            {
                ((AbstractSectionRule<T>)this.OnValueChangeRule).Section = this.Section;
            }
            base.OnValueChanged(exValue, value);
        }
    }
}
