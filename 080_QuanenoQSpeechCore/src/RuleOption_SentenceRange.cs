/*
 * Pairs a range option, always typed ItemType.SentenceRange, with its own SentenceType list option
 * and an initially empty observable list of sentence numbers.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Rules;
using System.Collections.ObjectModel;

namespace Quaneno.QSpeech.Core
{
    public class RuleOption_SentenceRange<T> : RuleOption<T>
    {
        #region shared readOnly properties
        public ListRuleOption<StepTableType> SentenceType { get; private set; }
        #endregion

        #region read Only properties
        public ObservableCollection<int> SentenceList { get; private set; }
        #endregion


        internal RuleOption_SentenceRange(T value, bool enabled, ChipSeries series, ItemType itemType, RulesTable ruleTable, bool ruleEnable = true) : 
            base(value, enabled, series, ItemType.SentenceRange, ruleTable, ruleEnable)

        {
            // The itemType argument goes to this inner option, not to the range option itself.
            SentenceType = new ListRuleOption<StepTableType>(StepTableType.Sentence, true, series, itemType,  ruleTable, ruleEnable);
            SentenceList = new ObservableCollection<int>();
        }
    }
}
