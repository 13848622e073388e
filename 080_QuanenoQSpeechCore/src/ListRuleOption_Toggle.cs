/*
 * Extends a list rule option with a disabled key-pin child that defaults to P13 and loads its
 * choices from optionType2.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Rules;

namespace Quaneno.QSpeech.Core
{
    public class ListRuleOption_Toggle<T> : ListRuleOption<T>
    {
        public ListRuleOption<PinType> Key { get; }
        internal ListRuleOption_Toggle(T value, bool enable, ChipSeries series, ItemType optionType1, ItemType optionType2, RulesTable rulesTable, bool ruleEnable = true)
            : base(value, enable, series, optionType1, rulesTable, ruleEnable)
        {
            this.Key = new ListRuleOption<PinType>(PinType.P13, false, series, optionType2, rulesTable, ruleEnable);
        }
        public bool CheckKey(T option, PinType type)
        {
            // True only when this option's value equals option and the selected key pin equals
            // type.
            return this.Value.Equals(option) && this.Key.Value == type;
        }
    }
}
