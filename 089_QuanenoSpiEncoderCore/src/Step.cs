/*
 * A Step is one entry of a StepTable: it wraps an ISection in a step-section rule option and
 * belongs to one Sentence. Its positions are not stored. Each read looks them up with IndexOf in
 * the table and in the sentence. After the collections change, the owner must call
 * OnSentenceNOChanged so bindings refresh.
 */
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;
using System;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Step
    /// </summary>
    public class Step : NotifyData, IComparable<Step>
    {
        Sentence sentence;
        private readonly StepTable owner;

        /// <summary>
        /// The section becomes the Value of a ListRuleOption_Step created with
        /// ItemType.StepSection, so rule checks and rule-table changes reach it through that
        /// option.
        /// </summary>
        internal Step(StepTable owner, Sentence sentence, ISection section, RulesTable ruleTable)
        {
            this.owner = owner;
            this.sentence = sentence;
            // 生成OptionStepSection
            Section = new ListRuleOption_Step<ISection>(null, true, ItemType.StepSection, this, ruleTable) { Value = section };
        }

        #region property
        /// <summary>
        /// 步骤的Section
        /// </summary>
        public ListRuleOption_Step<ISection> Section { get; set; }
        /// <summary>
        /// 步骤的Sentence中的索引值
        /// </summary>
        public int SentenceIndex => sentence.IndexOf(this);
        /// <summary>
        /// 步骤的索引值
        /// </summary>
        public int StepIndex => owner.IndexOf(this);
        /// <summary>
        /// 步骤的SentenceNO
        /// </summary>
        public int SentenceNO => sentence.Index;
        /// <summary>
        /// 当前Step是Sentence的最后一个Step
        /// </summary>
        public bool IsEndStep => SentenceIndex == sentence.Count - 1;
        /// <summary>
        /// Reassigning the sentence raises all four position notifications, since every derived
        /// index may change with it.
        /// </summary>
        internal Sentence Sentence
        {
            get => sentence;
            set
            {
                sentence = value;
                OnSentenceNOChanged();
            }
        }
        #endregion property
        #region method
        /// <summary>
        /// OnSentenceNOChanged
        /// </summary>
        internal void OnSentenceNOChanged()
        {
            OnPropertyChanged(nameof(StepIndex));
            OnPropertyChanged(nameof(SentenceNO));
            OnPropertyChanged(nameof(SentenceIndex));
            OnPropertyChanged(nameof(Sentence));
        }
        /// <summary>
        /// SpiEncoder工具芯片在输出file中的位置(内部使用)
        /// <para>
        /// SpiEncoder工具芯片在输出file时需要用到的数据
        /// Step对应的Sentence在file中的地址
        /// </para>
        /// </summary>
        internal long Address { get; set; }
        #endregion method

#region implements

        /// <summary>
        /// compareto
        /// </summary>
        /// <param name="step"></param>
        /// <returns></returns>
        public int CompareTo(Step step)
        {
            // A null step sorts before any step. Otherwise order follows position in the
            // StepTable, so a step no longer in the table (index -1) sorts first.
            return step == null ? 1 : StepIndex.CompareTo(step.StepIndex);
        }

        #endregion

        internal void ChangeRuleTable(RulesTable ruleTable)
        {
            Section.ChangeRuleTable(ruleTable);
        }
    }
}
