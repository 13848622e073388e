/*
 * Wraps a StepTable as an option of the given ItemType and is the entry point for editing steps
 * and sentences. Each edit is handed to Items and then followed by change notifications for
 * StepCount and SentenceCount. Those two values are computed from Items, so they raise nothing on
 * their own. The rules table is handed to the StepTable at construction; ChangeRuleTable later
 * replaces it here and in each existing step's section option.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Sentence的选项
    /// </summary>
    public class Option_Sentence : BaseOption<ItemType>
    {
        /// <summary>
        /// 规则表
        /// </summary>
        internal RulesTable RulesTable { get; private set; }
        /// <summary>
        /// 选项类型
        /// </summary>
        internal ItemType OptionType { get; private set; }
        /// <summary>
        /// Step表
        /// </summary>
        public StepTable Items { get; }
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="enabled">Enable</param>
        /// <param name="optionType">选项类型</param>
        /// <param name="rulesTable">规则表</param>
        internal Option_Sentence(bool enabled, ItemType optionType, RulesTable rulesTable) : base(optionType, enabled)
        {
            // The same optionType goes to the base option and to the StepTable, which uses it for
            // its label text and for the on-value-change rule it runs when sentences change.
            OptionType = optionType;
            RulesTable = rulesTable;
            Items = new StepTable(optionType, rulesTable);
        }
        #endregion 构造函数
        #region method
        #region AddMethod
        /// <summary>
        /// AddStep
        /// </summary>
        /// <param name="sentenceKey"></param>
        /// <param name="section"></param>
        internal void AddStep(int sentenceKey, ISection section)
        {
            // Both counts are announced after each of these step and sentence edits, even when the
            // sentence count did not change, so bound views re-read them.
            Items.AddStep(sentenceKey, section);
            OnPropertyChanged(nameof(StepCount));
            OnPropertyChanged(nameof(SentenceCount));
        }
        /// <summary>
        /// InsertStep
        /// </summary>
        /// <param name="stepIndex"></param>
        /// <param name="section"></param>
        /// <param name="sentenceIndex"></param>
        /// <param name="stepIndexOfSentence"></param>
        /// <param name="isNewSentence"></param>
        internal void InsertStep(int stepIndex, ISection section, int sentenceIndex, int stepIndexOfSentence, bool isNewSentence)
        {
            Items.InsertStep(stepIndex, section, sentenceIndex, stepIndexOfSentence, isNewSentence);
            OnPropertyChanged(nameof(StepCount));
            OnPropertyChanged(nameof(SentenceCount));
        }
        /// <summary>
        /// RemoveStep
        /// </summary>
        /// <param name="index">Step索引</param>
        internal void RemoveStep(int index)
        {
            Items.RemoveStep(index);
            OnPropertyChanged(nameof(StepCount));
            OnPropertyChanged(nameof(SentenceCount));
        }
        /// <summary>
        /// RemoveSentence
        /// </summary>
        /// <param name="index">Sentence索引</param>
        internal void RemoveSentence(int index)
        {
            Items.RemoveSentence(index);
            OnPropertyChanged(nameof(StepCount));
            OnPropertyChanged(nameof(SentenceCount));
        }
        /// <summary>
        /// 修改语句（前部插入）
        /// </summary>
        /// <param name="step"></param>
        /// <param name="sentenceNo"></param>
        internal void ModifySentence_Insert_Front(Step step, int sentenceNo)
        {
            // Position 0 puts the step at the start of the target sentence. ModifySentence does
            // nothing when the step already belongs to sentenceNo, so this cannot reorder a step
            // within its own sentence.
            Items.ModifySentence(step, sentenceNo, 0);
            OnPropertyChanged(nameof(StepCount));
            OnPropertyChanged(nameof(SentenceCount));
        }
        /// <summary>
        /// 修改语句（后部插入）
        /// </summary>
        /// <param name="step"></param>
        /// <param name="sentenceNo"></param>
        internal void ModifySentence_Insert_Back(Step step, int sentenceNo)
        {
            // A sentenceNo at or past the sentence count has no sentence yet, so position 0 is
            // used, and ModifySentence appends an empty sentence for it. Otherwise the position is
            // the target's current step count: a sentence holding 3 steps gives 3, which places
            // the step after its last one.
            int index = sentenceNo >= Items.SentenceCollection.Count ? 0 : Items.SentenceCollection[sentenceNo].Count;
            Items.ModifySentence(step, sentenceNo, index);
            OnPropertyChanged(nameof(StepCount));
            OnPropertyChanged(nameof(SentenceCount));
        }
        #endregion AddMethod

        /// <summary>
        /// Step的数量
        /// </summary>
        public int StepCount => Items.Count;
        /// <summary>
        /// Sentence的数量
        /// </summary>
        public int SentenceCount => Items.SentenceCount;
        /// <summary>
        /// Initialize
        /// </summary>
        internal void Initialize()
        {
            // Both lists are cleared because StepTable keeps each step in its flat list and also
            // in one sentence; clearing only one would leave the other holding stale steps.
            Items.Clear();
            Items.SentenceCollection.Clear();
        }
        /// <summary>
        /// ChangeRuleTable
        /// </summary>
        /// <param name="ruleTable"></param>
        internal void ChangeRuleTable(RulesTable ruleTable)
        {
            // Only existing steps are updated; each step forwards the new table to its section
            // option.
            RulesTable = ruleTable;
            foreach (var item in Items)
            {
                item.ChangeRuleTable(ruleTable);
            }
        }
        #endregion method
    }
}
