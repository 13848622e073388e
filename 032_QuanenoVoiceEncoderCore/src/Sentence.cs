/*
 * Keeps an ordered list of steps that works out its own number from its position in the owning
 * SentenceCollection. Moving steps, or calls from the owner after sentences shift, raise change
 * notices so bound index and label values refresh.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Quaneno.Core;
using Quaneno.VoiceEncoder.Core.Rules;
using System;
using System.ComponentModel;

namespace Quaneno.VoiceEncoder.Core
{
    public class Sentence : ObservableCollection<Step>
    {
        /// <summary>
        /// 0 when there is no owner. Collection.IndexOf returns -1 when this sentence is not in the
        /// owner, which makes Label "Sentence0".
        /// </summary>
        public int Index => _owner?.IndexOf(this) ?? 0;

        /// <summary>
        /// One-based, so the sentence at index 2 shows as "Sentence3".
        /// </summary>
        public string Label => $"Sentence{Index + 1}";

        #region 构造函数

        internal Sentence(ChipSeries series, SentenceCollection owner)
        {
            _series = series;
            _owner = owner;
        }

        #endregion 构造函数

        #region 属性

        /// <summary>
        /// Also true for a sentence with no steps.
        /// </summary>
        public bool IsEmptySentence => this.All(step => step.Section.Value is null);

        #endregion 属性

        #region 字段

        private ChipSeries _series;
        private readonly SentenceCollection _owner;
        #endregion 字段

        public void ChangeRuleTable(ChipSeries series, Quaneno.Core.ChipSeries chipSeries, RulesTable ruleTable)
        {
            _series = series;
            foreach (var step in this)
            {
                step.ChangeRuleTable(series, chipSeries, ruleTable);
            }
        }
        /// <summary>
        /// After the move, every step re-raises its position properties, because SentenceIndex and
        /// Label come from the step's place in this list.
        /// </summary>
        internal void ModifyMove(int oldIndex,int newIndexn) {
            try
            {
                this.Move(oldIndex, newIndexn);
                foreach (var step in this)
            {
                step.OnSentenceNOChanged();
            }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
        }

        /// <summary>
        /// Called by the owner after an insert or remove shifts sentence positions.
        /// </summary>
        public void OnSentenceLabelChanged()
        {
            OnPropertyChanged(nameof(Label));
            OnPropertyChanged(nameof(Index));
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

    }
}
