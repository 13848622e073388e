/*
 * Extends GuiOption with a dictionary of selectable choices keyed by value, filled from
 * OptionFactory's list for the option type. When a choice's text changes while it is the current
 * Value, a Value property change is raised so anything bound to Value refreshes.
 */
using Quaneno.Util;
using Quaneno.VoiceEncoder.Core.Factory;
using Quaneno.VoiceEncoder.Rules;
using System.Collections.Generic;

namespace Quaneno.VoiceEncoder.Core
{
    public class GuiListOption<T> : GuiOption<T>
    {
        public ObservableDictionary<T, BaseOption<T>> List { get; internal set; }

        internal GuiListOption(T value, bool enabled, ItemType optionType, GuiRulesTable ruleTable, bool anychange = false) : base(value, enabled, optionType, ruleTable, anychange)
        {
            var items = OptionFactory.GetList<T>(optionType);
            List = new ObservableDictionary<T, BaseOption<T>>();
            // Attached before filling, so the choices added below and any added later get their
            // TextChanged handled.
            List.CollectionChanged += (sender, e) =>
            {
                if (e.NewItems != null)
                {
                    foreach (KeyValuePair<T, BaseOption<T>> option in e.NewItems)
                    {
                        option.Value.TextChanged += OptionTextChanged;
                        void OptionTextChanged(BaseOption<T> sender2)
                        {
                            if (!(Value is null) && Value.Equals(option.Key))
                            {
                                OnPropertyChanged("Value");
                            }
                        }
                    }
                }
            };

            // Without a factory list the dictionary stays empty but keeps its handler.
            if (items is null)
            {
                return;
            }

            foreach (T item in items)
            {
                List[item] = new BaseOption<T>(item, true);
            }
        }
    }
}
