/*
 * Extends a rule option with its list of choices: each value OptionFactory lists for the series
 * and item type is wrapped in an enabled BaseOption with its display text and keyed by that value.
 */
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;

namespace Quaneno.QTone.Core
{
    public class ListRuleOption<T> : RuleOption<T>
    {
        public QToneObservableDictionary<T, BaseOption<T>> List { get; internal set; }

        internal ListRuleOption(T value, bool enabled, ChipSeries series, ItemType optionType, RulesTable rulesTable, bool ruleEnable = true)
            : base(value, enabled, series, optionType, rulesTable, ruleEnable)
        {
            var values = OptionFactory.GetList<T>(series, optionType);
            this.List = new QToneObservableDictionary<T, BaseOption<T>>();
            // When the factory has no list, List stays an empty dictionary rather than null.
            if (values == null) { return; }
            foreach (var v in values)
            {
                List[v] = new BaseOption<T>(v, true, OptionFactory.GetOptionText(series, optionType, v));
            }
        }
    }
}
