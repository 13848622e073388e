/*
 * List option that carries a Step. When a value changes, it passes the Step to the after-change
 * rule, if that rule is an AbstractStepRule, before the base hook runs.
 */
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class ListRuleOption_Step<T> : ListRuleOption<T>
    {
        public Step Step { get; }

        internal ListRuleOption_Step(T value, bool enabled, ItemType optionType, Step step, RulesTable factory)
            : base(value, enabled, optionType, factory) => this.Step = step;

        protected override void OnValueChanged(T exValue, T value)
        {
            if ((_OnValueChangeRule is AbstractStepRule<T>))
                (_OnValueChangeRule as AbstractStepRule<T>).Step = Step;

            base.OnValueChanged(exValue, value);
        }
    }
}
