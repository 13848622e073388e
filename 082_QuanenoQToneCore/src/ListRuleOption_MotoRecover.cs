/*
 * Extends a list option with three dependent list options: output pin, input pin and signal. Each
 * is built from its own item type and uses the same series, rule table and rule flag.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core
{
    public class ListRuleOption_MotoRecover<T, V> : ListRuleOption<T>
    {
        public ListRuleOption<PinType> OutputPin { get; private set; }
        public ListRuleOption<PinType> InputPin { get; private set; }
        public ListRuleOption<V> Signal { get; private set; }

        internal ListRuleOption_MotoRecover(T value, bool enabled, ChipSeries series,
            ItemType optionType1, ItemType optionType2, ItemType optionType3, ItemType optionType4, V value2, Collection.RulesTable ruleTable, bool ruleEnable = true)
            : base(value, enabled, series, optionType1, ruleTable, ruleEnable)
        {
            // All three start disabled, with Output5, Input6 and value2 as their initial values.
            this.OutputPin = new ListRuleOption<PinType>(PinType.Output5, false, series, optionType2, ruleTable, ruleEnable);
            this.InputPin = new ListRuleOption<PinType>(PinType.Input6, false, series, optionType3, ruleTable, ruleEnable);
            this.Signal = new ListRuleOption<V>(value2, false, series, optionType4, ruleTable, ruleEnable);
        }
    }
}
