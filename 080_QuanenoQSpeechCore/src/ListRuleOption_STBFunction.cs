/*
 * Extends a list rule option with one disabled child, KeyPressed, which starts at value2 and loads
 * its choices from optionType2 while sharing the series, rules table and rule-enable flag.
 */
using Quaneno.QSpeech.Core.Rules;

namespace Quaneno.QSpeech.Core
{
    public class ListRuleOption_STBFunction<T, V> : ListRuleOption<T>
    {
        public ListRuleOption<V> KeyPressed { get; }
        internal ListRuleOption_STBFunction(T value, bool enabled, ChipSeries series, ItemType optionType1, ItemType optionType2, V value2, RulesTable ruleTable, bool ruleEnable = true)
            : base(value, enabled, series, optionType1, ruleTable, ruleEnable)
        {
            this.KeyPressed = new ListRuleOption<V>(value2, false, series, optionType2, ruleTable, ruleEnable);
        }
    }
}
