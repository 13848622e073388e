/*
 * Holds sentences of steps and builds each step with the current chip series and rules table.
 * Adding, inserting or removing sentences runs the sentence-type value-change rule. Changes that
 * can shift positions tell every step to re-raise its numbering properties. ChangeRuleTable passes
 * a new series and table down through sentences to steps. The limits MaxSentenceCount and
 * MaxStepCount are read from OptionFactory when the collection is built.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Quaneno.Core;
using Quaneno.VoiceEncoder.Core.Rules;

namespace Quaneno.VoiceEncoder.Core
{
    public class SentenceCollection : ObservableCollection<Sentence>
    {
        #region 构造

        internal SentenceCollection(ChipSeries series, RulesTable ruleTable)
        {
            _ruleTable = ruleTable;
            _series = series;
            MaxSentenceCount = Factory.OptionFactory.GetMaxSentenceCount;
            MaxStepCount = Factory.OptionFactory.GetMaxStepCount;
        }

        #endregion 构造

        #region 方法

        /// <summary>
        /// Appends at most one new sentence, so sentenceIndex must not exceed Count. With Count 2,
        /// index 2 adds sentence 2 and places the step there. Index 3 also adds sentence 2, then
        /// this[3] is out of range.
        /// </summary>
        internal void AddStep(int sentenceIndex, Quaneno.Core.ChipSeries chipSeries, Section section)
        {
            if (sentenceIndex >= Count)
            {
                Add(new Sentence(_series, this));
                _ruleTable.GetOnValueChangeRule(ItemType.SentenceType).Excuse();
            }
            var step = new Step(_series, chipSeries, this[sentenceIndex], section, _ruleTable);
            this[sentenceIndex].Add(step);
        }


        /// <summary>
        /// Does nothing when sentenceIndex is not below Count, apart from the SentenceCount notice.
        /// With isNewSentence, a fresh sentence is inserted at sentenceIndex and later sentences
        /// move down one, so the labels are refreshed.
        /// </summary>
        internal void InsertStep(Quaneno.Core.ChipSeries chipSerie, Section section, int sentenceIndex, int stepIndexOfSentence, bool isNewSentence)
        {
            if (sentenceIndex < Count)
            {
                if (isNewSentence)
                {
                    Insert(sentenceIndex, new Sentence(_series, this));
                    _ruleTable.GetOnValueChangeRule(ItemType.SentenceType).Excuse();
                    OnSentenceLabelChanged();
                }

                var step = new Step(_series, chipSerie, this[sentenceIndex], section, _ruleTable);
                this[sentenceIndex].Insert(stepIndexOfSentence, step);
                // Inserting a step or a sentence can shift numbers anywhere, so all steps are
                // refreshed.
                OnSentenNOChanged();
            }
            // Raised in every case, including when nothing was inserted.
            OnPropertyChanged(new PropertyChangedEventArgs("SentenceCount"));
        }

        /// <summary>
        /// Finds the step's sentence through its SentenceNO and removes the step only when that
        /// sentence holds it.
        /// </summary>
        internal void RemoveStep(Step step)
        {
            if (this[step.SentenceNO].Contains(step))
            {
                this[step.SentenceNO].Remove(step);
                OnSentenNOChanged();
            }
        }


        /// <summary>
        /// Walks every step of every sentence, not just the sentence that changed.
        /// </summary>
        private void OnSentenNOChanged()
        {
            foreach (var step in this.SelectMany(sentence => sentence))
            {
                step.OnSentenceNOChanged();
            }
        }

        /// <summary>
        /// Stores the new series and table first, so steps and sentences added later use them too.
        /// </summary>
        internal void ChangeRuleTable(ChipSeries series, Quaneno.Core.ChipSeries chipSeries, RulesTable ruleTable)
        {
            _series = series;
            _ruleTable = ruleTable;

            foreach (var sentence in this)
            {
                sentence.ChangeRuleTable(series, chipSeries, ruleTable);
            }
        }

        #endregion 方法

        #region 属性

        private ChipSeries _series;

        private RulesTable _ruleTable;

        /// <summary>
        /// Notifies only when the value actually changes. The same holds for MaxStepCount.
        /// </summary>
        public int MaxSentenceCount
        {
            get => _maxSentenceCount;
            internal set
            {
                if (_maxSentenceCount != value)
                {
                    _maxSentenceCount = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(MaxSentenceCount)));
                }
            }
        }

        public int MaxStepCount
        {
            get => _maxStepCount;
            internal set
            {
                if (_maxStepCount != value)
                {
                    _maxStepCount = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(MaxStepCount)));
                }
            }
        }

        private int _maxSentenceCount;
        private int _maxStepCount;

        #endregion 属性

        internal void AddSentence()
        {
            Add(new Sentence(_series, this));
            _ruleTable.GetOnValueChangeRule(ItemType.SentenceType).Excuse();
        }

        /// <summary>
        /// The rule runs and labels are refreshed even when the sentence was not in the collection.
        /// Step numbers are refreshed because later sentences move up one.
        /// </summary>
        internal void RemoveSentence(Sentence sentence)
        {
            Remove(sentence);
            _ruleTable.GetOnValueChangeRule(ItemType.SentenceType).Excuse();
            OnSentenceLabelChanged();
            OnSentenNOChanged();
        }
        internal void OnSentenceLabelChanged()
        {
            foreach (var item in this.Items)
            {
                item.OnSentenceLabelChanged();
            }
        }
    }
}
