/*
 * A step ties one section to rule-checked options: an output signal for each pin, plus play speed,
 * play tempo and envelope length. It belongs both to the flat step table and to one sentence, and
 * reads its indices from its position in each. When its section changes, that section's tempo or
 * speed is copied into the step's own option.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Core.Rules;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using static Quaneno.Util.ObjectUtils;

namespace Quaneno.QTone.Core
{
    public class NY2Step : NotifyData
    {
        private NY2Sentence _sentence;
        private readonly NY2StepTable _owner;

        protected ChipSeries Series { get; }
        /// <summary>
        /// Every pin in pins gets an output signal option that starts at None; speed, tempo and
        /// envelope start at fixed defaults.
        /// </summary>
        internal NY2Step(ChipSeries series, NY2StepTable owner, NY2Sentence sentence, NY2Section section, PinsCollection pins, RulesTable ruleTable, bool ruleEnable = true)
        {
            Series = series;
            _owner = owner;
            _sentence = sentence;
            OutputSignal = new Dictionary<PinType, ListRuleOption_Step<StepOutputSignalType>>();
            foreach (var pin in pins)
            {
                OutputSignal[pin.Key] = new ListRuleOption_Step<StepOutputSignalType>(StepOutputSignalType.None, false, series, ItemType.StepOutputSignal, this, ruleTable, ruleEnable);
            }
            PlaySpeed = new ListRuleOption<PlaySpeed>(Quaneno.QTone.Core.PlaySpeed.F8030, false, series, ItemType.StepPlaySpeed, ruleTable, ruleEnable);
            PlayTempo = new ListRuleOption<Quaneno.QTone.Core.PlayTempo>(Quaneno.QTone.Core.PlayTempo.F117, false, series, ItemType.StepPlayTempo, ruleTable, ruleEnable);
            EnvelopeLength = new ListRuleOption<Bin.Core.Options.EnvelopeLengthType>(Bin.Core.Options.EnvelopeLengthType.T256, false, series, ItemType.StepEnvelopeLength, ruleTable, ruleEnable);
            Section = new ListRuleOption_Step<NY2Section>(null, true, series, ItemType.StepSection, this, ruleTable, ruleEnable);
            Section.Value = section;
            // The handler is attached after the initial assignment, so the constructor does not
            // copy the starting section's tempo or speed into this step.
            Section.ValueChanged += Section_ValueChanged;
        }

        /// <summary>
        /// Midi and mute sections supply PlayTempo and voice sections supply PlaySpeed; a null
        /// section leaves both options as they were.
        /// </summary>
        private void Section_ValueChanged(NY2Section oldValue, NY2Section newValue)
        {
            if (Section.Value != null)
            {
                Switch(
                    Case<NY2MidiSection>(section =>
                    {
                        PlayTempo.Value = section.PlayTempo.Value;
                    }),
                    Case<NY2VoiceSection>(section =>
                    {
                        PlaySpeed.Value = section.PlaySpeed.Value;
                    }),
                    Case<NY2MuteSection>(section =>
                    {
                        PlayTempo.Value = section.PlayTempo.Value;
                    })
                 ).Invoke(Section.Value);
            }
        }

        public ListRuleOption_Step<NY2Section> Section { get; set; }
        public ListRuleOption<PlaySpeed> PlaySpeed { get; set; }
        public ListRuleOption<PlayTempo> PlayTempo { get; set; }
        public ListRuleOption<EnvelopeLengthType> EnvelopeLength { get; set; }
        /// <summary>
        /// Position within its sentence, or -1 if that sentence no longer holds this step.
        /// </summary>
        public int SentenceIndex => _sentence.IndexOf(this);
        public int StepIndex => _owner.IndexOf(this);
        public StepTableType TableType => _owner.TableType;
        public Dictionary<PinType, ListRuleOption_Step<StepOutputSignalType>> OutputSignal { get; }
        public int SentenceNO => _sentence.Index;
        /// <summary>
        /// True for the last step of its sentence; for example, the step at index 2 in a 3-step
        /// sentence.
        /// </summary>
        public bool IsEndStep => SentenceIndex == _sentence.Count - 1;
        internal NY2Sentence Sentence
        {
            get
            {
                return _sentence;
            }
            // Reassigning the sentence re-raises the index notifications so that bound views
            // re-read the values that depend on it.
            set
            {
                _sentence = value;
                OnSentenceChanged();
            }
        }

        internal void OnSentenceChanged()
        {
            OnPropertyChanged("StepIndex");
            OnPropertyChanged("SentenceNO");
            OnPropertyChanged("SentenceIndex");
        }
        /// <summary>
        /// Re-raises the section option's change notification without assigning a new value.
        /// </summary>
        internal void OnSectionChanged()
        {
            Section.OnValueChanged();
        }

        internal long Address { get; set; }
        internal long BinIndex { get; set; }
    }
}
