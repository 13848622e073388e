/*
 * Builds one voice option per chip series listed under ICBody, and records each series under its
 * option full name. GetOption<T> matches T's full type name against those names to find the option
 * for that chip.
 */
using Quaneno.Core;
using System.Collections.Generic;
using System.Linq;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Core
{
    public class OptionLists : ObservableDictionary<ChipSeries, IOption<Voice_Section>>
    {
        protected Dictionary<string, ChipSeries> Collection = new Dictionary<string, ChipSeries>();

        public OptionLists(Voice_Section section, Rules.RulesTable ruleTable)
        {
            foreach (var item in OptionFactory.GetList<ChipSeries>(ItemType.ICBody))
            {
                // Dictionary.Add throws if two chip series share a full name.
                Collection.Add(OptionFactory.GetOptionFullName(item), item);
                base[item] = ProjectFactory.GetOption(item, section, ruleTable);
            }
        }

        /// <summary>
        /// Returns null if no name matches T's full type name, or if the stored option is not a T.
        /// </summary>
        public T GetOption<T>() where T : class => (from item in Collection where typeof(T).FullName == item.Key select SelectOption<T>(item)).FirstOrDefault();
        private T SelectOption<T>(System.Collections.Generic.KeyValuePair<string, ChipSeries> item) where T : class => ContainsKey(item.Value) ? this[item.Value] as T : null;
    }
}
