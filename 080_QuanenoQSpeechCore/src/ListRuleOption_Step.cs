/*
 * Pairs a list rule option with a fixed NY3Step and passes that step to a step rule on each value
 * change; internal callers can also raise a Value notification without changing the value.
 */
using Quaneno.QSpeech.Core.Rules;

namespace Quaneno.QSpeech.Core
{
    public class ListRuleOption_Step<T> : ListRuleOption<T>
    {
        public NY3Step Step { get; }
        internal ListRuleOption_Step(T value, bool enabled, ChipSeries series, ItemType optionType, NY3Step step, RulesTable ruleTable, bool ruleEnable = true)
            : base(value, enabled, series, optionType, ruleTable, ruleEnable)
        {
            this.Step = step;
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            if (this.OnValueChangeRule is AbstractStepRule<T> rule)
            {
                rule.Step = this.Step;
            }
            base.OnValueChanged(exValue, value);
        }

        /// <summary>
        /// Raises a property-changed notification for Value without going through the value-change
        /// override above.
        /// </summary>
        internal void OnValueChanged()
        {
            this.OnPropertyChanged(nameof(this.Value));
        }
    }
}
