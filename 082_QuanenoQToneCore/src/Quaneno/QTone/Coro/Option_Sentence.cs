/*
 * Keeps one step table per StepTableType that the option factory lists for the chip series and
 * option type, plus two sentence-range rule options, POPSentence and JumpSentence. Step and
 * sentence edits are routed to the matching table together with the shared pins collection. After
 * each edit, change notices are raised for StepCount and SentenceCount, which are totals summed
 * across all tables. Add, insert and remove calls skip table types that are not present, whereas
 * the ModifySentence methods index the dictionary directly and need the type to exist. Initialize,
 * OnSectionChanged and LanguageChange fan out to every table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QTone.Coro
{
    using global::Quaneno.Bin.Core.Options;
    using global::Quaneno.QTone.Core;

    public class Option_Sentence : BaseOption<ItemType>
    {
        private readonly Core.Collection.PinsCollection pins;
        private ItemType optionType;

        private readonly Dictionary<StepTableType, NY2StepTable> items;

        /// <summary>
        /// optionType goes to the base option and selects the step tables, while sentenceType is
        /// only passed to the two sentence-range options.
        /// </summary>
        internal Option_Sentence(
            bool enabled,
            ChipSeries series,
            ItemType optionType,
            ItemType sentenceType,
            Core.Collection.PinsCollection pins,
            Core.Collection.RulesTable rulesTable,
            bool isMode2 = false,
            bool ruleEnable = true)
            : base(optionType, enabled, series)
        {
            this.optionType = optionType;

            //!<-----20210513 pin和rule连接在一起，解决多个连续单音symbol并发问题
            this.pins = pins;

            // A null list leaves the dictionary empty, so every lookup misses and both counts stay
            // 0; a type listed twice replaces its earlier table.
            var list = Core.Factory.OptionFactory.GetList<StepTableType>(series, optionType);
            this.items = new Dictionary<StepTableType, NY2StepTable>();

            if (list != null)
            {
                foreach (var tableType in list)
                {
                    this.items[tableType] = new NY2StepTable(series, optionType, tableType, rulesTable, isMode2, ruleEnable);
                }
            }

            // Both ranges start at -1 and disabled.
            POPSentence = new RuleOption_SentenceRange<int>(-1, false, series, sentenceType, rulesTable, isMode2, ruleEnable);
            JumpSentence = new RuleOption_SentenceRange<int>(-1, false, series, sentenceType, rulesTable, isMode2, ruleEnable);
        }

        public Dictionary<StepTableType, NY2StepTable> Items { get { return this.items; } }

        /// <summary>
        /// 音符0巡回位置
        /// </summary>
        public RuleOption_SentenceRange<int> POPSentence { get; private set; }

        /// <summary>
        /// 单音0跳转位置
        /// </summary>
        public RuleOption_SentenceRange<int> JumpSentence { get; private set; }

        public NY2StepTable this[StepTableType type]
        {
            // Returns null for a table type that was not created, instead of throwing.
            get { return items.ContainsKey(type) ? this.items[type] : null; }
        }

        internal void AddStep(StepTableType tableType, int sentenceKey, NY2Section section = null)
        {
            if (items.ContainsKey(tableType))
            {
                items[tableType].AddStep(sentenceKey, section, this.pins);
                OnPropertyChanged(nameof(StepCount));
                OnPropertyChanged(nameof(SentenceCount));
            }
        }

        internal void InsertStep(StepTableType tableType, int stepIndex, NY2Section section, int sentenceIndex, int stepIndexOfSentence, bool isNewSentence)
        {
            if (items.ContainsKey(tableType))
            {
                items[tableType].InsertStep(stepIndex, section, sentenceIndex, stepIndexOfSentence, isNewSentence, this.pins);
                OnPropertyChanged(nameof(StepCount));
                OnPropertyChanged(nameof(SentenceCount));
            }
        }

        internal void RemoveStep(StepTableType tableType, int index)
        {
            if (items.ContainsKey(tableType))
            {
                items[tableType].RemoveStep(index);
                OnPropertyChanged(nameof(StepCount));
                OnPropertyChanged(nameof(SentenceCount));
            }
        }

        internal void RemoveSentence(StepTableType tableType, int index)
        {
            if (items.ContainsKey(tableType))
            {
                items[tableType].RemoveSentence(index);
                OnPropertyChanged(nameof(StepCount));
                OnPropertyChanged(nameof(SentenceCount));
            }
        }


        /// <summary>
        /// Throws KeyNotFoundException if the table type was not created, and passes 0 as the step
        /// index within the sentence.
        /// </summary>
        internal void ModifySentence_Insert_Front(StepTableType tableType, NY2Step step, int sentenceNo)
        {

            this.items[tableType].ModifySentence(step, sentenceNo, 0);
            OnPropertyChanged(nameof(StepCount));
            OnPropertyChanged(nameof(SentenceCount));

        }

        internal void ModifySentence_Insert_Back(StepTableType tableType, NY2Step step, int sentenceNo)
        {
            // A sentence number past the last existing sentence uses index 0. Otherwise the index
            // equals that sentence's step count, so a sentence with 3 steps receives the new step
            // at index 3, after its last one.
            int stepNoInsertBack = sentenceNo >= this.items[tableType].SentenceCollection.Count ? 0 :
                                   this.items[tableType].SentenceCollection[sentenceNo].Count;
            this.items[tableType].ModifySentence(step, sentenceNo, stepNoInsertBack);
            OnPropertyChanged(nameof(StepCount));
            OnPropertyChanged(nameof(SentenceCount));

        }

        public int StepCount
        {
            get { return this.items.Sum(kvp => kvp.Value.Count); }
        }

        public int SentenceCount
        {
            get { return this.items.Sum(kvp => kvp.Value.SentenceCount); }
        }

        //Exclude from Import
        internal void Initialize()
        {
            // Clears each table and its sentence collection but keeps the tables themselves, so
            // the set of table types is unchanged and no change notice is raised.
            foreach(var item in Items)
            {
                item.Value.Clear();
                item.Value.SentenceCollection.Clear();
            }
        }

        internal void OnSectionChanged()
        {
            foreach(var item in Items)
            {
                item.Value.OnSectionChanged();
            }
        }

        internal override void LanguageChange()
        {
            base.LanguageChange();

            foreach (var item in Items)
            {
                item.Value.LanguageChange();
            }
        }
    }
}
