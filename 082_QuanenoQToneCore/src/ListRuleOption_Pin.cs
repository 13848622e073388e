/*
 * Ties a list option to a pin and, on each value change, stamps that pin onto the option's
 * value-change rule when that rule is a pin rule.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Rules;

namespace Quaneno.QTone.Core
{
    public class ListRuleOption_Pin<T> : ListRuleOption<T>
    {
        public PinType Pin { get; }
        internal ListRuleOption_Pin(T value, bool enabled, ChipSeries series ,PinType pin, ItemType optionType,Collection.RulesTable ruleTable, bool ruleEnable = true)
            : base(value, enabled, series, optionType, ruleTable, ruleEnable)
        {
            this.Pin = pin;
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            // This is set before the base handling, so the rule carries this option's pin whenever
            // that handling uses it. Other rule types are left untouched.
            if (this.OnValueChangeRule is AbstractPinRule<T>)
            {
                ((AbstractPinRule<T>)this.OnValueChangeRule).Pin = this.Pin;
            }
            base.OnValueChanged(exValue, value);
        }
    }
}
