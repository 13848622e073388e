/*
 * Pairs a list rule option with a fixed pin given at construction, and hands that pin to a pin
 * rule whenever the value changes.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Rules;

namespace Quaneno.QSpeech.Core
{
    public class ListRuleOption_Pin<T> : ListRuleOption<T>
    {
        public PinType Pin { get; }
        internal ListRuleOption_Pin(T value, bool enabled, ChipSeries series, PinType pin, ItemType optionType, RulesTable ruleTable, bool ruleEnable = true)
            : base(value, enabled, series, optionType, ruleTable, ruleEnable)
        {
            this.Pin = pin;
        }
        protected override void OnValueChanged(T exValue, T value)
        {
            // The pin is assigned before the base handling runs, and only when the attached rule
            // is a pin rule.
            if (this.OnValueChangeRule is AbstractPinRule<T> rule)
            {
                rule.Pin = this.Pin;
            }
            base.OnValueChanged(exValue, value);
        }
    }
}
