/*
 * Builds a rule option whose choices are loaded from the option factory for one chip series and
 * item type, and exposes every loaded choice as an enabled BaseOption keyed by the choice itself.
 */
namespace Quaneno.QSpeech.Core
{
    public class ListRuleOption<T> : RuleOption<T>
    {
        public QSpeechObservableDictionary<T, BaseOption<T>> List { get; internal set; }
        internal ListRuleOption(T value, bool enabled, ChipSeries series, ItemType optionType, RulesTable ruleTable, bool ruleEnable = true)
            : base(value, enabled, series, optionType, ruleTable, ruleEnable)
        {
            var itemList = Factory.OptionFactory.GetList<T>(series, optionType);
            this.List = new QSpeechObservableDictionary<T, BaseOption<T>>();
            // A null factory list leaves List empty but never null.
            if (itemList == null)
            {
                return;
            }
            foreach (var item in itemList)
            {
                this.List[item] = new BaseOption<T>(item, true, series);
            }
        }
    }
}
