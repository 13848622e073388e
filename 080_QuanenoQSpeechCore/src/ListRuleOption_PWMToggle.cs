/*
 * Extends a list rule option with three disabled children, a key pin, a debounce choice and a
 * play-end reset switch, each loading its choices from its own item type, while optionType1
 * supplies the parent's own choices.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Rules;

namespace Quaneno.QSpeech.Core
{
    public class ListRuleOption_PWMToggle<T> : ListRuleOption<T>
    {
        public ListRuleOption<PinType> Key { get; }
        public ListRuleOption<DebounceType> Debounce { get; }
        public ListRuleOption<SwitchType2> PlayEndReset { get; }
        internal ListRuleOption_PWMToggle(T value, bool enable, ChipSeries series, ItemType optionType1, ItemType optionType2, ItemType optionType3, ItemType optionType4, RulesTable rulesTable, bool ruleEnable = true)
            : base(value, enable, series, optionType1, rulesTable, ruleEnable)
        {
            // The defaults are P05, S_DEBOUNCE and OFF, and the children share the parent's
            // series, rules table and rule-enable flag.
            this.Key = new ListRuleOption<PinType>(PinType.P05, false, series, optionType2, rulesTable, ruleEnable);
            this.Debounce = new ListRuleOption<DebounceType>(DebounceType.S_DEBOUNCE, false, series, optionType3, rulesTable, ruleEnable);
            this.PlayEndReset = new ListRuleOption<SwitchType2>(SwitchType2.OFF, false, series, optionType4, rulesTable, ruleEnable);
        }
    }
}
