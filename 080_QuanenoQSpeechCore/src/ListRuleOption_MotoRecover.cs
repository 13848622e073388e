/*
 * Extends a list rule option with three disabled child list options: an output pin, an input pin
 * and a signal. Each child loads its choices from its own item type but shares the series, rules
 * table and rule-enable flag, and the key checks read the children's selected values.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Rules;

namespace Quaneno.QSpeech.Core
{
    public class ListRuleOption_MotoRecover<T, V> : ListRuleOption<T>
    {
        public ListRuleOption<PinType> OutputPin { get; }
        public ListRuleOption<PinType> InputPin { get; }
        public ListRuleOption<V> Signal { get; }
        internal ListRuleOption_MotoRecover(T value, bool enabled, ChipSeries series, ItemType optionType1, ItemType optionType2, ItemType optionType3, ItemType optionType4, V value2, RulesTable ruleTable, bool ruleEnable = true)
            : base(value, enabled, series, optionType1, ruleTable, ruleEnable)
        {
            this.OutputPin = new ListRuleOption<PinType>(PinType.P03, false, series, optionType2, ruleTable, ruleEnable);
            this.InputPin = new ListRuleOption<PinType>(PinType.P06, false, series, optionType3, ruleTable, ruleEnable);
            this.Signal = new ListRuleOption<V>(value2, false, series, optionType4, ruleTable, ruleEnable);
        }
        public bool CheckInputKey(T option, PinType type)
        {
            return this.Value.Equals(option) && this.InputPin.Value == type;
        }
        /// <summary>
        /// Unlike CheckInputKey, which matches only the input pin, this also accepts the output
        /// pin; both also require this option's value to equal option.
        /// </summary>
        public bool CheckKey(T option, PinType type)
        {
            return this.Value.Equals(option) && (this.InputPin.Value == type || this.OutputPin.Value == type);
        }
    }
}
