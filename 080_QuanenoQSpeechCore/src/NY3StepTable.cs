/*
 * Keeps the steps of one step-table type in two views at once: the flat list that this class
 * itself is, and SentenceCollection, which groups the same steps into sentences. Each add, insert,
 * remove or move edits both views, then has every step re-raise its index properties, since those
 * come from list positions. Structural sentence changes run the rule registered for OptionType
 * through Excuse. Limits and display text come from OptionFactory for the chip series and table
 * type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core
{
    public class NY3StepTable : ObservableCollection<NY3Step>
    {
        private int _MaxSentenceCount;
        private int _MaxStepCount;
        private bool enabled;
        private string _text;
        protected internal RulesTable Rule { get; }
        protected internal ItemType OptionType { get; }
        protected internal bool RuleEnable { get; }
        protected internal ChipSeries Series { get; }
        public NY3StepTable(ChipSeries series, ItemType optionType, StepTableType type, RulesTable rule,bool ruleEnable=true)
        {
            this.TableType = type;
            this.Series = series;
            this.Rule = rule;
            this.OptionType = optionType;
            this.RuleEnable = ruleEnable;
            MaxSentenceCount = OptionFactory.GetMaxSentenceCount(series, type);
            MaxStepCount = OptionFactory.GetMaxStepCount(series, type);
            SentenceCollection = new ObservableCollection<NY3Sentence>();
            Text = OptionFactory.GetOptionText(Series, TableType);

        }

        public StepTableType TableType { get; set; }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Enabled"));
                }
            }
        }
        public string Text
        {
            get { return _text; }
            private set
            {
                _text = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Text"));
            }
        }

        public int MaxSentenceCount
        {
            get { return _MaxSentenceCount; }
            internal set
            {
                if (_MaxSentenceCount != value)
                {
                    _MaxSentenceCount = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("MaxSentenceCount"));
                }
            }
        }

        public int MaxStepCount
        {
            get { return _MaxStepCount; }
            internal set
            {
                if (_MaxStepCount != value)
                {
                    _MaxStepCount = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("MaxStepCount"));
                }
            }
        }

        public int SentenceCount
        {
            get { return SentenceCollection.Count; }
        }

        /// <summary>
        /// sentenceIndex must not exceed SentenceCount. Passing SentenceCount appends exactly one
        /// new sentence, so with two sentences index 2 starts a third, while index 3 would be out
        /// of range. The new step goes last in both its sentence and the flat list, and its invert
        /// option takes the current InvertEnabled.
        /// </summary>
        internal void AddStep(int sentenceIndex, NY3Section section, PinsCollection pins)
        {
            if (sentenceIndex >= SentenceCollection.Count)
            {
                SentenceCollection.Add(new NY3Sentence(Series,SentenceCollection));
                Rule.GetOnValueChangeRule(OptionType).Excuse();
            }
            var lStep = new NY3Step(Series,this, SentenceCollection[sentenceIndex], section, pins, Rule, RuleEnable) { Invert = { Enabled = InvertEnabled } };
            SentenceCollection[sentenceIndex].Add(lStep);
            Add(lStep);
            OnPropertyChanged(new PropertyChangedEventArgs("SentenceCount"));
        }

        /// <summary>
        /// A sentenceIndex past the existing sentences inserts nothing but still raises
        /// SentenceCount. With isNewSentence, an empty sentence is inserted at sentenceIndex and
        /// the later ones shift up. The caller keeps stepIndex in the flat list and
        /// stepIndexOfSentence consistent, since this method does not check them against each
        /// other.
        /// </summary>
        internal void InsertStep(int stepIndex, NY3Section section, int sentenceIndex, int stepIndexOfSentence, bool isNewSentence, PinsCollection pins)
        {
            if (sentenceIndex < SentenceCollection.Count)
            {
                if (isNewSentence)
                {
                    SentenceCollection.Insert(sentenceIndex, new NY3Sentence(Series,SentenceCollection));
                    Rule.GetOnValueChangeRule(OptionType).Excuse();
                }
                var lStep = new NY3Step(Series,this, SentenceCollection[sentenceIndex], section, pins, Rule, RuleEnable) { Invert = { Enabled = InvertEnabled } };
                SentenceCollection[sentenceIndex].Insert(stepIndexOfSentence, lStep);
                Insert(stepIndex, lStep);
                OnSentenNOChanged();
            }
            OnPropertyChanged(new PropertyChangedEventArgs("SentenceCount"));
        }

        /// <summary>
        /// The step keeps its sentence reference, so SentenceNO still finds the right sentence
        /// after the flat removal. If that sentence is left empty it is dropped, the later
        /// sentences renumber, and the rule runs.
        /// </summary>
        internal void RemoveStep(int index)
        {
            var lStep = this[index];
            RemoveAt(index);
            if (SentenceCollection[lStep.SentenceNO].Contains(lStep))
            {
                SentenceCollection[lStep.SentenceNO].Remove(lStep);
                if (SentenceCollection[lStep.SentenceNO].Count == 0)
                {
                    SentenceCollection.RemoveAt(lStep.SentenceNO);
                    OnPropertyChanged(new PropertyChangedEventArgs("SentenceCount"));
                    Rule.GetOnValueChangeRule(OptionType).Excuse();
                }
                OnSentenNOChanged();
            }
        }

        /// <summary>
        /// Each step of the sentence is removed from the flat list before the sentence itself is
        /// dropped, so the two views stay matched.
        /// </summary>
        internal void RemoveSentence(int index)
        {
            foreach (var lStep in SentenceCollection[index])
            {
                Remove(lStep);
            }
            SentenceCollection.RemoveAt(index);
            OnPropertyChanged(new PropertyChangedEventArgs("SentenceCount"));
            Rule.GetOnValueChangeRule(OptionType).Excuse();
            OnSentenNOChanged();
        }

        /// <summary>
        /// Moves a step to position index in sentence sentenceIndex and does nothing if the step is
        /// already in that sentence. Only the grouping changes; the flat list order stays the same.
        /// Example: a step alone in sentence 1 of three moves to sentence 2; sentence 1 is dropped
        /// and the target becomes sentence 1.
        /// </summary>
        internal void ModifySentence(NY3Step step, int sentenceIndex, int index)
        {
            if (step.SentenceNO != sentenceIndex)
            {
                if (sentenceIndex >= SentenceCollection.Count)
                {
                    SentenceCollection.Add(new NY3Sentence(Series,SentenceCollection));
                }
                // When the source sentence becomes empty it is removed, and every later sentence
                // shifts down by one, so the target sentence is taken before the removal.
                var lTarget = SentenceCollection[sentenceIndex];
                SentenceCollection[step.SentenceNO].Remove(step);
                if (SentenceCollection[step.SentenceNO].Count == 0)
                {
                    SentenceCollection.RemoveAt(step.SentenceNO);
                }
                lTarget.Insert(index, step);
                // The Sentence setter also makes the moved step raise its index notifications.
                step.Sentence = lTarget;
                Rule.GetOnValueChangeRule(OptionType).Excuse();
                OnPropertyChanged(new PropertyChangedEventArgs("SentenceCount"));
                OnSentenNOChanged();
            }
        }

        public ObservableCollection<NY3Sentence> SentenceCollection { get; }

        /// <summary>
        /// Valid indices run from 0 to SentenceCount - 1.
        /// </summary>
        internal bool ContainsSentenceIndex(int index)
        {
            return index < SentenceCollection.Count && index >-1;
        }

        /// <summary>
        /// pinType must be one of the pin keys the steps were created with, since the dictionary
        /// indexer is used.
        /// </summary>
        internal void SetOutputSignalEnabled(bool outputSignalEnabled, PinType pinType)
        {
            for (int i = 0; i < Count; i++)
            {
                this[i].OutputSignal[pinType].Enabled = outputSignalEnabled;
            }
        }


        /// <summary>
        /// Every step in every sentence is notified, because one insert or removal can shift the
        /// numbering of all later steps.
        /// </summary>
        private void OnSentenNOChanged()
        {
            foreach (var step in SentenceCollection.SelectMany(sentence => sentence))
            {
                step.OnSentenceNOChanged();
            }
        }

        /// <summary>
        /// A step whose section is no longer in the section list (Index -1) loses it, then every
        /// step re-raises its section change.
        /// </summary>
        internal void OnSectionChanged()
        {
            foreach (var step in SentenceCollection.SelectMany(sentence => sentence))
            {
                if (step.Section.Value!=null && step.Section.Value.Index==-1)
                {
                    step.Section.Value = null;
                }
                step.OnSectionChanged();
            }
        }

        /// <summary>
        /// Read only when a step is created; changing it does not touch existing steps.
        /// </summary>
        private bool _InvertEnabled = true;
        public bool InvertEnabled
        {
            get { return _InvertEnabled; }
            set
            {
                if (_InvertEnabled != value)
                {
                    _InvertEnabled = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("InvertEnabled"));
                }
            }
        }

        /// <summary>
        /// Fetches the display text again for the current language.
        /// </summary>
        internal virtual void LanguageChange()
        {
            Text = OptionFactory.GetOptionText(Series, TableType);
        }
    }

}
