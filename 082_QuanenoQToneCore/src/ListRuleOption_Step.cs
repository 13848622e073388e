/*
 * Ties a list option to a step and stamps it onto a step-type value-change rule before each value
 * change reaches the base handling.
 */
using Quaneno.QTone.Core.Rules;

namespace Quaneno.QTone.Core
{
    public class ListRuleOption_Step<T> : ListRuleOption<T>
    {
        public NY2Step Step { get; }

        internal ListRuleOption_Step(T value, bool enabled, ChipSeries series, ItemType optionType, NY2Step step, Collection.RulesTable ruleTable, bool ruleEnable = true)
            : base(value, enabled, series, optionType, ruleTable, ruleEnable)
        {
            this.Step = step;
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            if (this.OnValueChangeRule is AbstractStepRule<T>)
            {
                ((AbstractStepRule<T>)this.OnValueChangeRule).Step = this.Step;
            }
            base.OnValueChanged(exValue, value);
        }

        /// <summary>
        /// Raises only the Value property notification. It skips BeforeValueChanged, ValueChanged,
        /// the rule stamping and the base handling.
        /// </summary>
        internal void OnValueChanged()
        {
            OnPropertyChanged("Value");
        }
    }
}
