/*
 * Extends a rule option with a dictionary of allowed values, each wrapped in its own BaseOption so
 * that entries can be disabled and carry display text. The entries come from OptionFactory by item
 * type, optionally narrowed by chip series. When the factory returns null, the dictionary stays
 * empty and no value is restricted.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;
using Quaneno.Util;
using System.Collections.Specialized;

namespace Quaneno.SpiEncoder.Core
{
    public class ListRuleOption<T> : RuleOption<T>
    {
        public ObservableDictionary<T, BaseOption<T>> List { get; internal set; }

        internal ListRuleOption(T value, bool enabled, ItemType optionType, RulesTable factory)
            : base(value, enabled, optionType, factory)
        {
            T[] items = OptionFactory.GetList<T>(optionType);

            List = new ObservableDictionary<T, BaseOption<T>>();

            // Subscribed before the dictionary is filled, so each entry added below gets its text
            // hook through ListCollectionChanged.
            List.CollectionChanged += new NotifyCollectionChangedEventHandler(ListCollectionChanged);

            if (items is null)
                return;

            foreach (T item in items)
                List[item] = new BaseOption<T>(item, true);
        }

        internal ListRuleOption(T value, bool enabled, ChipSeries chipSeries, ItemType optionType, RulesTable factory)
            : base(value, enabled, optionType, factory)
        {
            T[] items = OptionFactory.GetList<T>(chipSeries, optionType);

            List = new ObservableDictionary<T, BaseOption<T>>();

            List.CollectionChanged += new NotifyCollectionChangedEventHandler(ListCollectionChanged);

            if (items is null)
                return;

            foreach (T item in items)
                List[item] = new BaseOption<T>(item, true, OptionFactory.GetOptionText<T>(chipSeries, item));
        }

        /// <summary>
        /// When the entry whose key equals the current Value changes its text, Value is reported as
        /// changed so displays bound to it pick up the new text; text changes on other entries are
        /// ignored.
        /// </summary>
        private void ListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    var option = (System.Collections.Generic.KeyValuePair<T, BaseOption<T>>)item;

                    option.Value.TextChanged += (BaseOption<T> changedOption) =>
                    {
                        if (Value != null)
                        {
                            if (Value.Equals(option.Key))
                                OnPropertyChanged("Value");
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Example: with entries {A enabled, B disabled}, A passes, while B and an unlisted C both
        /// fail; with no entries, only the base check counts.
        /// </summary>
        protected override bool Verify(T value) => base.Verify(value) && (List.Count == 0 || (List.ContainsKey(value) && List[value].Enabled));

        public override void LanguageChange()
        {
            base.LanguageChange();

            foreach (var item in List)
                item.Value.LanguageChange();
        }
    }
}
