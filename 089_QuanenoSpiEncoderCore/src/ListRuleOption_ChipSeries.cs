/*
 * Rule option whose allowed values come from a list chosen by item type and two chip-series
 * arguments; each entry takes its text from the series-aware BaseOption constructor. Unlike
 * ListRuleOption, it does not watch entry text changes or refresh entry texts on LanguageChange.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Core
{
    public class ListRuleOption_ChipSeries<T> : RuleOption<T>
    {
        public ObservableDictionary<T, BaseOption<T>> List { get; internal set; }

        internal ListRuleOption_ChipSeries(T value, bool enabled, ItemType itemType, ChipSeries series, Quaneno.Core.ChipSeries chipSeries, RulesTable rule)
            : base(value, enabled, itemType, rule)
        {
            T[] items = OptionFactory.GetList<T>(series, chipSeries, itemType);

            List = new ObservableDictionary<T, BaseOption<T>>();

            if (items is null)
                return;

            foreach (T item in items)
                List[item] = new BaseOption<T>(item, true, series);
        }

        protected override bool Verify(T value) => base.Verify(value) && (List.Count == 0 || (List.ContainsKey(value) && List[value].Enabled));
    }
}
