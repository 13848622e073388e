/*
 * One step of a step table, linking a section to per-pin output signals, an invert option and a
 * play speed. Each step belongs both to its table's flat list and to a sentence. StepIndex,
 * SentenceIndex and SentenceNO are looked up from those lists on every read, so the table calls
 * OnSentenceNOChanged after a move. Choosing a section copies that section's play speed into the
 * step.
 */
using System;
using System.Collections.Generic;
using Quaneno.QSpeech.Core.Util;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core
{
    public class NY3Step : NotifyData
    {
        private NY3Sentence sentence;
        private readonly NY3StepTable owner;
        private ChipSeries series;

        internal NY3Step(ChipSeries series, NY3StepTable owner, NY3Sentence sentence, NY3Section section, PinsCollection pins, RulesTable ruleTable,bool ruleEnable=true)
        {
            Address = 0;
            this.series = series;
            this.owner = owner;
            this.sentence = sentence;
            // One output-signal option is created for each pin key in pins. SetOutputSignalEnabled
            // depends on those keys being present.
            OutputSignal = new Dictionary<PinType, ListRuleOption_Step<StepOutputSignalType>>();
            foreach (var lPin in pins)
            {
                OutputSignal[lPin.Key] = new ListRuleOption_Step<StepOutputSignalType>(StepOutputSignalType.None, false, series, ItemType.StepOutputSignal, this, ruleTable, ruleEnable);
            }
            Invert = new ListRuleOption<StepInvertType>(StepInvertType.None, true, series, ItemType.StepInvert, ruleTable, ruleEnable);
            Section =new ListRuleOption_Step<NY3Section>(null, true,series, ItemType.StepSection,this, ruleTable, ruleEnable);
            // The section is assigned before the handler is attached, so the first section's play
            // speed is not copied and the step starts at F10000.
            Section.Value = section;
            Section.ValueChanged += Section_ValueChanged;
            PlaySpeed = new ListRuleOption<PlaySpeed>(Quaneno.QSpeech.Core.PlaySpeed.F10000, true, series, ItemType.StepPlaySpeed, ruleTable, ruleEnable);
        }

        /// <summary>
        /// Clearing the section to null leaves the step's current play speed as it is.
        /// </summary>
        private void Section_ValueChanged(NY3Section oldValue, NY3Section newValue)
        {
            if (Section.Value!=null)
            {
                PlaySpeed.Value = Section.Value.PlaySpeed.Value;
            }
        }

        public ListRuleOption_Step<NY3Section> Section { get; set; }
        public ListRuleOption<PlaySpeed> PlaySpeed { get; set; }

        public int SentenceIndex { get { return sentence.IndexOf(this); } }

        public int StepIndex { get { return owner.IndexOf(this); } }

        public StepTableType TableType
        {
            get { return owner.TableType; }
        }

        public Dictionary<PinType, ListRuleOption_Step<StepOutputSignalType>> OutputSignal { get; }

        public int SentenceNO { get { return sentence.Index; } }

        /// <summary>
        /// True for the last step of its sentence, based on its position when the property is read.
        /// </summary>
        public bool IsEndStep
        {
            get { return SentenceIndex == sentence.Count - 1; }
        }
        public ListRuleOption<StepInvertType> Invert { get; set; }

        /// <summary>
        /// Setting this only repoints the step and raises its index notifications. The table moves
        /// the step between sentence lists itself.
        /// </summary>
        internal NY3Sentence Sentence
        {
            get { return sentence; }
            set
            {
                sentence = value;
                OnSentenceNOChanged();
            }
        }

        internal void OnSentenceNOChanged()
        {
            OnPropertyChanged("StepIndex");
            OnPropertyChanged("SentenceNO");
            OnPropertyChanged("SentenceIndex");
        }

        /// <summary>
        /// NY3StepTable.OnSectionChanged calls this after the section list changes, to make the
        /// section option raise its change notification again.
        /// </summary>
        internal void OnSectionChanged()
        {
            Section.OnValueChanged();
        }

        internal long Address { get; set; }

    }
}
