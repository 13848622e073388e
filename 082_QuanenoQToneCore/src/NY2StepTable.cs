/*
 * Keeps the steps of one table in two synchronized forms: the table itself is the flat ordered
 * step list, and SentenceCollection groups the same step objects into sentences. Adding,
 * inserting, removing and moving steps edit both forms and drop any sentence left empty. They also
 * run the rules table's on-value-change rule when the sentence structure changes. Insert, remove
 * and move then tell every step to refresh its index notifications. Limits and display text come
 * from the chip series and table type.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Core.Rules;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Quaneno.QTone.Core
{
    public class NY2StepTable : ObservableCollection<NY2Step>
    {
        private int _maxSentenceCount;
        private int _maxStepCount;
        private readonly ChipSeries _series;
        private bool _enabled;
        private readonly RulesTable _rulesTable;
        private readonly ItemType _optionType;
        private readonly bool _ruleEnable;
        private string _text;
        private bool _isMode2;

        /// <summary>
        /// Maximum sentence and step counts and the label text are looked up for this series and
        /// table type; the sentence list starts empty.
        /// </summary>
        public NY2StepTable(ChipSeries series, ItemType optionType, StepTableType type, RulesTable rulesTable,
            bool isMode2 = false, bool ruleEnable = true)
        {
            _isMode2 = isMode2;
            _series = series;
            TableType = type;
            _rulesTable = rulesTable;
            _optionType = optionType;
            _ruleEnable = ruleEnable;
            MaxSentenceCount = ChipSeriesFactory.GetMaxSentenceCount(series, type);
            MaxStepCount = ChipSeriesFactory.GetMaxStepCount(series, type);
            SentenceCollection = new ObservableCollection<NY2Sentence>();
            Text = OptionFactory.GetOptionText(series, type);
        }

        public StepTableType TableType
        {
            get;
            set;
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Enabled)));
                }
            }
        }
        public string Text
        {
            get
            {
                return _text;
            }

            private set
            {
                _text = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Text)));
            }
        }

        public int MaxSentenceCount
        {
            get { return _maxSentenceCount; }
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
            get { return _maxStepCount; }
            internal set
            {
                if (_maxStepCount != value)
                {
                    _maxStepCount = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(MaxStepCount)));
                }
            }
        }
        public int SentenceCount => SentenceCollection.Count;

        /// <summary>
        /// Appends a step to the end of the flat list and to the end of the given sentence. At most
        /// one sentence is created, so sentenceIndex must be at most SentenceCount: with 2
        /// sentences, index 2 creates a third sentence.
        /// </summary>
        internal void AddStep(int sentenceIndex, NY2Section section, PinsCollection pins)
        {
            if (sentenceIndex >= SentenceCollection.Count)
            {
                SentenceCollection.Add(new NY2Sentence(_series, this.SentenceCollection));
                OnValueChanged();
            }
            var step = new NY2Step(_series, this, SentenceCollection[sentenceIndex], section, pins, _rulesTable, _ruleEnable);
            SentenceCollection[sentenceIndex].Add(step);
            this.Add(step);
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SentenceCount)));
        }

        /// <summary>
        /// Runs the rule registered for this table's option type, only if one exists and rules are
        /// enabled; a pin rule is first given the table's mode-2 setting.
        /// </summary>
        private void OnValueChanged()
        {
            var rule = _rulesTable.GetOnValueChangeRule(_optionType);
            if (rule != null && _ruleEnable)
            {
                if (rule is AbstractPinRule<int>)
                {
                    (rule as AbstractPinRule<int>).IsMode2 = _isMode2;
                }
                rule.Excuse();
            }
        }

        /// <summary>
        /// stepIndex is the position in the flat list and stepIndexOfSentence the position inside
        /// the sentence, and the caller must keep the two consistent. An out-of-range sentenceIndex
        /// inserts nothing, but SentenceCount is still announced.
        /// </summary>
        internal void InsertStep(int stepIndex, NY2Section section, int sentenceIndex, int stepIndexOfSentence, bool isNewSentence, PinsCollection pins)
        {
            if (sentenceIndex < SentenceCollection.Count)
            {
                // The new sentence goes in at sentenceIndex and shifts that sentence and later
                // ones up by one; because it starts empty, stepIndexOfSentence must then be 0.
                if (isNewSentence)
                {

                    SentenceCollection.Insert(sentenceIndex, new NY2Sentence(_series, this.SentenceCollection));
                    OnValueChanged();
                }
                var step = new NY2Step(_series, this, SentenceCollection[sentenceIndex], section, pins, _rulesTable, _ruleEnable);
                SentenceCollection[sentenceIndex].Insert(stepIndexOfSentence, step);
                this.Insert(stepIndex, step);
                OnSentenChanged();
            }
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SentenceCount)));
        }

        /// <summary>
        /// Removes the step at a flat index and then from its sentence. A sentence left empty is
        /// removed as well, which shifts later sentences down and runs the on-value-change rule.
        /// </summary>
        internal void RemoveStep(int index)
        {
            var step = this[index];
            this.RemoveAt(index);
            // SentenceNO is read while the step's sentence is still in the collection, so each of
            // these lookups finds the same sentence.
            if (SentenceCollection[step.SentenceNO].Contains(step))
            {
                SentenceCollection[step.SentenceNO].Remove(step);
                if (SentenceCollection[step.SentenceNO].Count == 0)
                {
                    SentenceCollection.RemoveAt(step.SentenceNO);
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(SentenceCount)));
                    OnValueChanged();
                }
                OnSentenChanged();
            }
        }

        /// <summary>
        /// Drops each step of the sentence from the flat list, then drops the sentence itself; the
        /// steps' own sentence references are not changed.
        /// </summary>
        internal void RemoveSentence(int index)
        {
            foreach (var step in SentenceCollection[index])
            {
                this.Remove(step);
            }
            SentenceCollection.RemoveAt(index);
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SentenceCount)));
            OnValueChanged();
            OnSentenChanged();
        }

        /// <summary>
        /// Moves a step into another sentence at position index without changing its place in the
        /// flat list; nothing happens if the step is already in that sentence. Example: with 4
        /// sentences and the step alone in sentence 1, moving it to sentence 3 removes sentence 1,
        /// so the target ends up as sentence 2.
        /// </summary>
        internal void ModifySentence(NY2Step step, int sentenceIndex, int index)
        {
            if (step.SentenceNO != sentenceIndex)
            {
                if (sentenceIndex >= SentenceCollection.Count)
                {
                    // A target at or past the end gets one new sentence at the end.
                    SentenceCollection.Add(new NY2Sentence(_series, this.SentenceCollection));
                }
                // The target is taken before the source sentence may be removed and shift later
                // sentences down by one.
                var target = SentenceCollection[sentenceIndex];
                SentenceCollection[step.SentenceNO].Remove(step);
                if (SentenceCollection[step.SentenceNO].Count == 0)
                {
                    SentenceCollection.RemoveAt(step.SentenceNO);
                }
                target.Insert(index, step);
                // Repointing the step raises its own index notifications; the table-wide refresh
                // below covers the other steps.
                step.Sentence = target;
                OnValueChanged();
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SentenceCount)));
                OnSentenChanged();
            }
        }

        public ObservableCollection<NY2Sentence> SentenceCollection
        {
            get;
        }

        /// <summary>
        /// Valid sentence indexes run from 0 to SentenceCount - 1.
        /// </summary>
        internal bool ContainsSentenceIndex(int index)
        {
            return index < SentenceCollection.Count && index > -1;
        }

        /// <summary>
        /// Every step must have an output signal entry for pinType, otherwise the dictionary lookup
        /// throws.
        /// </summary>
        internal void SetOutputSignalEnabled(bool outputSignalEnabled, PinType pinType)
        {
            for (var i = 0; i < this.Count; i++)
            {
                this[i].OutputSignal[pinType].Enabled = outputSignalEnabled;
            }
        }

        /// <summary>
        /// Inserts and removals shift positions, so every step in every sentence re-raises its
        /// index notifications.
        /// </summary>
        private void OnSentenChanged()
        {
            foreach (var step in SentenceCollection.SelectMany(sentence => sentence))
            {
                step.OnSentenceChanged();
            }
        }
        /// <summary>
        /// A step whose section reports Index -1 has that section cleared to null; then every step
        /// re-raises its section notification.
        /// </summary>
        internal void OnSectionChanged()
        {
            foreach (var step in SentenceCollection.SelectMany(sentence => sentence))
            {
                if (step.Section.Value != null && step.Section.Value.Index == -1)
                {
                    step.Section.Value = null;
                }
                step.OnSectionChanged();
            }
        }
        /// <summary>
        /// Reloads the label text from the option factory for this series and table type.
        /// </summary>
        internal void LanguageChange()
        {
            Text = OptionFactory.GetOptionText(_series, TableType);
        }
    }
}
