/*
 * Groups one NY3StepTable for each StepTableType that OptionFactory lists for the chip series and
 * option type, together with POPSentence, a sentence-range option starting at -1. The step and
 * sentence methods look up the table by type, forward the call (passing Pins where steps are
 * created), then announce StepCount and SentenceCount, which are totals over all tables.
 * OnSectionChanged and LanguageChange are passed on to every table, and Initialize empties them.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Util;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core
{
    public class Option_Sentence : BaseOption<ItemType>
    {
        protected internal PinsCollection Pins { get; }
        protected internal RulesTable RulesTable { get; }
        protected internal ItemType OptionType { get; }
        protected internal bool RuleEnable { get; }

        internal Option_Sentence(bool enabled, ChipSeries series, ItemType optionType, ItemType sentenceType, RulesTable _RulesTable, PinsCollection pins, bool ruleEnable = true)
            : base(optionType, enabled, series)
        {
            RuleEnable = ruleEnable;
            Series = series;
            OptionType = optionType;
            RulesTable = _RulesTable;
            Pins = pins;
            // If the factory returns null, Items stays empty and every lookup by type finds
            // nothing.
            var lKeys = OptionFactory.GetList<StepTableType>(series, optionType);
            Items = new Dictionary<StepTableType, NY3StepTable>();
            if (lKeys != null)
            {
                foreach (var key in lKeys)
                {
                    Items[key] = new NY3StepTable(series, optionType, key, _RulesTable,RuleEnable);
                }
            }
            POPSentence = new RuleOption_SentenceRange<int>(-1, false, series, sentenceType, _RulesTable, RuleEnable);
        }


        public Dictionary<StepTableType, NY3StepTable> Items { get; }

        public RuleOption_SentenceRange<int> POPSentence { get; private set; }

        /// <summary>
        /// Returns null for a type without a table instead of throwing.
        /// </summary>
        public NY3StepTable this[StepTableType type]
        {
            get
            {
                return Items.ContainsKey(type) ? Items[type] : null;
            }
        }

        /// <summary>
        /// Requests for a table type that isn't present are ignored, and no change is announced.
        /// </summary>
        internal void AddStep(StepTableType tableType, int sentenceKey, NY3Section section = null)
        {
            if (Items.ContainsKey(tableType))
            {
                Items[tableType].AddStep(sentenceKey, section, Pins);
                OnPropertyChanged("StepCount");
                OnPropertyChanged("SentenceCount");
            }
        }

        internal void InsertStep(StepTableType tableType, int stepIndex, NY3Section section, int sentenceIndex, int stepIndexOfSentence, bool isNewSentence)
        {
            if (Items.ContainsKey(tableType))
            {
                Items[tableType].InsertStep(stepIndex, section, sentenceIndex, stepIndexOfSentence, isNewSentence, Pins);
                OnPropertyChanged("StepCount");
                OnPropertyChanged("SentenceCount");
            }
        }

        internal void RemoveStep(StepTableType tableType, int index)
        {
            if (Items.ContainsKey(tableType))
            {
                Items[tableType].RemoveStep(index);
                OnPropertyChanged("StepCount");
                OnPropertyChanged("SentenceCount");
            }
        }

        internal void RemoveSentence(StepTableType tableType, int index)
        {
            if (Items.ContainsKey(tableType))
            {
                Items[tableType].RemoveSentence(index);
                OnPropertyChanged("StepCount");
                OnPropertyChanged("SentenceCount");
            }
        }

        /// <summary>
        /// tableType must be a key in Items, since there is no check here. Position 0 puts the step
        /// first in the target sentence.
        /// </summary>
        internal void ModifySentence_Insert_Front(StepTableType tableType, NY3Step step, int sentenceNo)
        {
            Items[tableType].ModifySentence(step, sentenceNo, 0);
            OnPropertyChanged("StepCount");
            OnPropertyChanged("SentenceCount");
        }

        /// <summary>
        /// The position is the target sentence's current step count, so the step goes last: a
        /// target with 3 steps gets index 3. A sentence number past the end means a new sentence,
        /// so the position is 0.
        /// </summary>
        internal void ModifySentence_Insert_Back(StepTableType tableType, NY3Step step, int sentenceNo)
        {
            var lIndex = sentenceNo >= Items[tableType].SentenceCollection.Count ? 0 : Items[tableType].SentenceCollection[sentenceNo].Count;
            Items[tableType].ModifySentence(step, sentenceNo, lIndex);
            OnPropertyChanged("StepCount");
            OnPropertyChanged("SentenceCount");
        }

        /// <summary>
        /// Totals over all tables, so a single table's count has to be read from that table.
        /// </summary>
        public int StepCount
        {
            get { return this.Items.Sum(kvp => kvp.Value.Count); }
        }

        public int SentenceCount
        {
            get { return this.Items.Sum(kvp => kvp.Value.SentenceCount); }
        }
        /// <summary>
        /// Clears both views of each table but runs no rules and raises no count changes here.
        /// </summary>
        internal void Initialize()
        {
            foreach (var lKvp in Items)
            {
                lKvp.Value.Clear();
                lKvp.Value.SentenceCollection.Clear();
            }
        }

        internal void OnSectionChanged()
        {
            foreach (var lItem in Items)
            {
                lItem.Value.OnSectionChanged();
            }
        }

        /// <summary>
        /// The base text is refreshed first, then each table's text.
        /// </summary>
        internal override void LanguageChange()
        {
            base.LanguageChange();
            foreach (var lItem in Items)
            {
                lItem.Value.LanguageChange();
            }
        }
    }
}
