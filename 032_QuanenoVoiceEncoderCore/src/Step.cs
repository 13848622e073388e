/*
 * Is one entry of a sentence. It holds four rule-backed options: the chosen Section, a Time
 * multiplier, a MuteLength and a MixCtrl percentage. The section's type at construction decides
 * which of the other three start enabled. Its position values come from its sentence and that
 * sentence's place in the collection, and CompareTo orders steps by those values.
 */
using System;
using Quaneno.VoiceEncoder.Core.Rules;
using Quaneno.Core;

namespace Quaneno.VoiceEncoder.Core
{
    /// <summary>
    /// 每一个Section的最小结构
    /// </summary>
    public class Step : NotifyData, IComparable
    {
        private Sentence _sentence;
        private ChipSeries _series;
        private Quaneno.Core.ChipSeries _chipSeries;
        private RulesTable _ruleTable;


        /// <summary>
        /// The section passed in must not be null, because its SectionType is read to set the
        /// enabled flags.
        /// </summary>
        internal Step(ChipSeries series, Quaneno.Core.ChipSeries chipSeries, Sentence sentence, Section section, RulesTable ruleTable)
        {
            _series = series;
            _chipSeries = chipSeries;
            _sentence = sentence;
            _ruleTable = ruleTable;
            Section = new ListRuleOption_Step<Section>(null, enabled: true, series: series, optionType: ItemType.StepSection, step: this, rulesTable: ruleTable) { Value = section };
            // Enabled only for Voice, starting at x1Time. MuteLength starts at 4, enabled only for
            // Mute. MixCtrl starts at 100 percent, enabled only for MixCtrl.
            Time = new ListRuleOption_Step<TimeTypes>(TimeTypes.x1Time, enabled: Section.Value.SectionType == SectionType.Voice, series: series, optionType: ItemType.StepTime, step: this, rulesTable: ruleTable);
            MuteLength = new RuleOption_Step<int>(value: 4, enabled: Section.Value.SectionType == SectionType.Mute, optionType: ItemType.StepMuteLength, step: this, ruleTable: ruleTable);
            MixCtrl = new ListRuleOption_MixCtrl(value: PercentageTypes.Percentage100, enabled: Section.Value.SectionType == SectionType.MixCtrl, series: series, chipSeries: chipSeries, step: this, rule: ruleTable);
        }


        public ListRuleOption_Step<Section> Section { get; set; }
        public ListRuleOption_Step<TimeTypes> Time { get; set; }
        public RuleOption_Step<int> MuteLength { get; set; }

        public ListRuleOption_MixCtrl MixCtrl { get; set; }

        /// <summary>
        /// Zero-based position within its sentence, or -1 if the sentence no longer holds it.
        /// </summary>
        public int SentenceIndex => _sentence.IndexOf(this);

        public int Label => SentenceIndex + 1;

        /// <summary>
        /// Zero-based index of the owning sentence in the collection.
        /// </summary>
        public int SentenceNO => _sentence.Index;
        internal Sentence Sentence
        {
            get => _sentence;
            // Reassigning the sentence changes all derived positions, so they are re-announced.
            set
            {
                _sentence = value;
                OnSentenceNOChanged();
            }
        }

        /// <summary>
        /// All three values come from positions, so each is re-raised whenever sentences or steps
        /// shift.
        /// </summary>
        internal void OnSentenceNOChanged()
        {
            OnPropertyChanged(nameof(SentenceNO));
            OnPropertyChanged(nameof(SentenceIndex));
            OnPropertyChanged(nameof(Label));
        }



        /// <summary>
        /// Stores the new context and passes the new table to each of the four options.
        /// </summary>
        public void ChangeRuleTable(ChipSeries series, Quaneno.Core.ChipSeries chipSeries, RulesTable ruleTable)
        {
            _series = series;
            _chipSeries = chipSeries;
            _ruleTable = ruleTable;

            Section.ChangeRuleTable(ruleTable);
            Time.ChangeRuleTable(ruleTable);
            MuteLength.ChangeRuleTable(ruleTable);
            MixCtrl.ChangeRuleTable(ruleTable);
        }

        /// <summary>
        /// Orders by sentence number, then by position within the sentence. A step at sentence 0,
        /// position 3 compares as -1 against one at sentence 1, position 0. A non-Step argument
        /// also gives -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is Step step1)
            {
                if (step1.SentenceNO > this.SentenceNO)
                {
                    return -1;
                }
                else if (step1.SentenceNO < this.SentenceNO)
                {
                    return 1;
                }
                else
                {
                    if (step1.SentenceIndex > this.SentenceIndex)
                    {
                        return -1;
                    }
                    else if (step1.SentenceIndex < this.SentenceIndex)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            else
            {
                return -1;
            }
        }
    }
}
