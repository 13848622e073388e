/*
 * Adds a Key sub-option to a list option; it lists pins from a second item type and shares the
 * series, rule table and rule flag.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Rules;

namespace Quaneno.QTone.Core
{
    public class ListRuleOption_Toggle<T> : ListRuleOption<T>
    {
        public ListRuleOption<PinType> Key { get; private set; }

        internal ListRuleOption_Toggle(T value, bool enable, ChipSeries series ,ItemType optionType1, ItemType optionType2,Collection.RulesTable rulesTable, bool ruleEnable = true)
            : base(value, enable, series, optionType1, rulesTable, ruleEnable)
        {
            // The key starts disabled on Input1.
            this.Key = new ListRuleOption<PinType>(PinType.Input1, false, series, optionType2, rulesTable, ruleEnable);
        }
    }
}
