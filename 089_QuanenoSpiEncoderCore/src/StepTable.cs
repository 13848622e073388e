/*
 * Holds every step twice: in its own flat order and grouped by sentence in SentenceCollection, and
 * each mutating method keeps both in line. The on-value-change rule for the option type runs, with
 * a NullRule when none is available, at these points: AddStep and InsertStep run it when they
 * create a sentence, RemoveStep when it drops an emptied one, and RemoveSentence and
 * ModifySentence each time they act. Inserts, removals and moves end with OnSentenNOChanged so
 * every step re-announces its derived indexes. Maximum counts and the label text are read from
 * OptionFactory once, in the constructor.
 */
using System.Collections.ObjectModel;
using Quaneno.SpiEncoder.Core.Factory;
using System.ComponentModel;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// StepTable
    /// </summary>
    public class StepTable : ObservableCollection<Step>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="optionType"></param>
        /// <param name="model"></param>
        public StepTable(ItemType optionType, RulesTable model)
        {
            rules = model;
            this.optionType = optionType;
            MaxSentenceCount = OptionFactory.GetMaxCount<int>(ItemType.MAXSentenceCount);
            MaxStepCount = OptionFactory.GetMaxCount<int>(ItemType.MAXStepCount);
            SentenceCollection = new ObservableCollection<Sentence>();
            Text = OptionFactory.GetOptionText(optionType);
        }
        #region field
        int _MaxSentenceCount;
        int _MaxStepCount;
        bool enabled;
        readonly RulesTable rules;
        /// <summary>
        /// 选项类型
        /// </summary>
        readonly ItemType optionType;
        #endregion field
        #region property

        /// <summary>
        /// 是否可以使用
        /// </summary>
        public bool Enabled
        {
            get => enabled;
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Enabled)));
                }
            }
        }
        /// <summary>
        /// 句子最大数量
        /// </summary>
        public int MaxSentenceCount
        {
            get => _MaxSentenceCount;
            internal set
            {
                if (_MaxSentenceCount != value)
                {
                    _MaxSentenceCount = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(MaxSentenceCount)));
                }
            }
        }
        /// <summary>
        /// 句子中步骤的最大数量
        /// </summary>
        public int MaxStepCount
        {
            get => _MaxStepCount;
            internal set
            {
                if (_MaxStepCount != value)
                {
                    _MaxStepCount = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(MaxStepCount)));
                }
            }
        }
        /// <summary>
        /// 句子数量
        /// </summary>
        public int SentenceCount => SentenceCollection.Count;

        /// <summary>
        /// Label
        /// </summary>
        public string Text { get; }
        #endregion property
        #region method
        internal void AddStep(int sentenceIndex, ISection section)
        {
            // Only one sentence is appended, so sentenceIndex must be at most the current sentence
            // count. With 2 sentences, index 2 creates the third and index 3 would fail on the
            // indexer below.
            if (sentenceIndex >= SentenceCollection.Count)
            {
                SentenceCollection.Add(new Sentence(SentenceCollection));
                (rules?.GetOnValueChangeRule(optionType) ?? new NullRule()).Excuse();
            }
            var step = new Step(this, SentenceCollection[sentenceIndex], section, rules);
            SentenceCollection[sentenceIndex].Add(step);
            // Appending at the end of the flat list and of the sentence shifts no existing step,
            // so no renumbering is needed here.
            Add(step);
            // ObservableCollection raises only Count and Item[] by itself, so SentenceCount is
            // announced explicitly.
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SentenceCount)));
        }
        internal void InsertStep(int stepIndex, ISection section, int sentenceIndex, int stepIndexOfSentence, bool isNewSentence)
        {
            // An index at or past the sentence count inserts nothing, yet SentenceCount is still
            // announced below.
            if (sentenceIndex < SentenceCollection.Count)
            {
                if (isNewSentence)
                {
                    // The new empty sentence pushes the sentence at sentenceIndex and every later
                    // one up by one, which is why all steps are renumbered after the insert.
                    SentenceCollection.Insert(sentenceIndex, new Sentence(SentenceCollection));
                    (rules?.GetOnValueChangeRule(optionType) ?? new NullRule()).Excuse();
                }
                var step = new Step(this, SentenceCollection[sentenceIndex], section, rules);
                SentenceCollection[sentenceIndex].Insert(stepIndexOfSentence, step);
                Insert(stepIndex, step);

                OnSentenNOChanged();
            }
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SentenceCount)));
        }
        internal void RemoveStep(int index)
        {
            // The step's sentence number is read while its sentence is still in the collection;
            // once that sentence is removed, SentenceNO returns -1.
            var step = this[index];
            RemoveAt(index);
            if (SentenceCollection[step.SentenceNO].Contains(step))
            {
                SentenceCollection[step.SentenceNO].Remove(step);
                // An emptied sentence is dropped, which shifts later sentences down, and the rule
                // runs as for any sentence removal.
                if (SentenceCollection[step.SentenceNO].Count == 0)
                {
                    SentenceCollection.RemoveAt(step.SentenceNO);
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(SentenceCount)));
                    (rules?.GetOnValueChangeRule(optionType) ?? new NullRule()).Excuse();
                }

                OnSentenNOChanged();
            }
        }

        internal void RemoveSentence(int index)
        {
            // Each step of the sentence is removed from the flat list first; the steps themselves
            // keep their reference to the removed sentence.
            foreach (var step in SentenceCollection[index])
            {
                Remove(step);
            }
            SentenceCollection.RemoveAt(index);
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SentenceCount)));
            (rules?.GetOnValueChangeRule(optionType) ?? new NullRule()).Excuse();
            OnSentenNOChanged();
        }

        internal void ModifySentence(Step step, int sentenceIndex, int index)
        {
            // A step already in the target sentence is left where it is, and index is ignored in
            // that case.
            if (step.SentenceNO != sentenceIndex)
            {
                // The new sentence is added, and the target taken, before removal: removing an
                // emptied earlier sentence shifts later indexes down by one.
                if (sentenceIndex >= SentenceCollection.Count) { SentenceCollection.Add(new Sentence(SentenceCollection)); }
                var target = SentenceCollection[sentenceIndex];
                SentenceCollection[step.SentenceNO].Remove(step);
                if (SentenceCollection[step.SentenceNO].Count == 0) { SentenceCollection.RemoveAt(step.SentenceNO); }
                target.Insert(index, step);
                // Setting Sentence points the step's derived indexes at the target and raises its
                // own notifications before the table-wide refresh.
                step.Sentence = target;
                (rules?.GetOnValueChangeRule(optionType) ?? new NullRule()).Excuse();
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SentenceCount)));
                OnSentenNOChanged();
            }
        }

        internal ObservableCollection<Sentence> SentenceCollection { get; }
        internal bool ContainsSentenceIndex(int index)
        {
            // Valid indexes run from 0 to the sentence count minus one. With 3 sentences, 0 to 2
            // give true, and -1 or 3 give false.
            return (index < SentenceCollection.Count && index > -1);
        }
        private void OnSentenNOChanged()
        {
            // Only steps still reachable through SentenceCollection are notified; removed steps
            // get no update.
            foreach (var sentence in SentenceCollection)
            {
                foreach (var set in sentence)
                {
                    set.OnSentenceNOChanged();
                }
            }
        }

        #endregion method

    }
}
