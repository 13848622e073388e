/*
 * Rule options that carry a context object (a section, a voice section or an action source) and
 * hand it to their attached rule as a value change is processed. Each override checks whether the
 * rule in _BeforeValueChangeRule or _OnValueChangeRule is of the matching abstract rule type. If
 * so, it assigns the context to that rule before calling the base hook, so the rule holds this
 * option's context when the base hook runs. All of these types except RuleOption_ActionSource also
 * keep ListRuleOption's list of allowed values.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class ListRuleOption_Section<T> : ListRuleOption<T>
    {
        public ISection Section { get; }

        internal ListRuleOption_Section(T value, bool enabled, ItemType optionType, ISection section, RulesTable factory)
            : base(value, enabled, optionType, factory) => Section = section;

        internal ListRuleOption_Section(T value, bool enabled, ChipSeries chipSeries, ItemType optionType, ISection section, RulesTable factory)
            : base(value, enabled, chipSeries, optionType, factory) => Section = section;

        /// <summary>
        /// Only the after-change rule receives the section here; the before-change rule is left
        /// untouched.
        /// </summary>
        protected override void OnValueChanged(T exValue, T value)
        {
            if (_OnValueChangeRule is AbstractSectionRule<T> rule)
                rule.Section = Section;

            base.OnValueChanged(exValue, value);
        }
    }

    /// <summary>
    /// Typed variant: the section is a K, and both the before-change and after-change rules receive
    /// it.
    /// </summary>
    public class ListRuleOption_Section<T, K> : ListRuleOption<T> where K : AbstractSection<K>
    {
        public K Section { get; }

        internal ListRuleOption_Section(T value, bool enabled, ItemType optionType, K section, RulesTable factory)
            : base(value, enabled, optionType, factory) => Section = section;

        internal ListRuleOption_Section(T value, bool enabled, ChipSeries chipSeries, ItemType optionType, K section, RulesTable factory)
            : base(value, enabled, chipSeries, optionType, factory) => Section = section;

        /// <summary>
        /// Assigned ahead of the base call, which runs before the new value is stored.
        /// </summary>
        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            if (_BeforeValueChangeRule is AbstractSectionRule<T, K> rule)
                rule.Section = Section;

            base.OnBeforeValueChanged(exValue, value);
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            if (_OnValueChangeRule is AbstractSectionRule<T, K> rule)
                rule.Section = Section;

            base.OnValueChanged(exValue, value);
        }
    }

    public class ListRuleOption_Factor_Section : ListRuleOption_Section<VoiceEncodingFactor, Voice_Section>
    {
        /// <summary>
        /// Captured once at construction; later Value changes do not alter it.
        /// </summary>
        protected VoiceEncodingFactor InitializationFactor { get; private set; }

        public ListRuleOption_Factor_Section(VoiceEncodingFactor value, bool enabled, ItemType optionType, Voice_Section section, RulesTable factory)
            : base(value, enabled, optionType, section, factory) => InitializationFactor = value;

        public ListRuleOption_Factor_Section(VoiceEncodingFactor value, bool enabled, ChipSeries chipSeries, ItemType optionType, Voice_Section section, RulesTable factory)
            : base(value, enabled, chipSeries, optionType, section, factory) => InitializationFactor = value;

        /// <summary>
        /// For FactorNX1 options, returns the NX1 recommended factor for the given algorithm and
        /// bandwidth; any other item type returns the initial factor, whatever Value holds now.
        /// </summary>
        public VoiceEncodingFactor DefaultFactor(VoiceEncodingAlgorithm algorithm, VoiceEncodingBandwidth bandwidth)
            => OptionType is ItemType.FactorNX1 ? Audio.Encode.Util.Rule.GetNX1AlgorithmRecommendFactor(algorithm, bandwidth) : InitializationFactor;
    }

    /// <summary>
    /// Same pattern for the voice recognition section; there is only a constructor without chip
    /// series, so entry texts use the plain lookup.
    /// </summary>
    public class ListRuleOption_CyberonVoiceRecognition_Section<T> : ListRuleOption<T>
    {
        public CyberonVoiceRecognition_Section Section { get; }

        internal ListRuleOption_CyberonVoiceRecognition_Section(T value, bool enabled, ItemType optionType, CyberonVoiceRecognition_Section section, RulesTable ruleModual)
            : base(value, enabled, optionType, ruleModual) => Section = section;

        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            if (_BeforeValueChangeRule is AbstractCyberonVoiceRecognition_SectionRule<T> rule)
                rule.Section = Section;

            base.OnBeforeValueChanged(exValue, value);
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            if (_OnValueChangeRule is AbstractCyberonVoiceRecognition_SectionRule<T> rule)
                rule.Section = Section;

            base.OnValueChanged(exValue, value);
        }
    }

    /// <summary>
    /// Same pattern for the LED strip section, again with only the plain-lookup constructor.
    /// </summary>
    public class ListRuleOption_LEDStrip_Section<T> : ListRuleOption<T>
    {
        public LEDStrip_Section Section { get; }

        internal ListRuleOption_LEDStrip_Section(T value, bool enabled, ItemType optionType, LEDStrip_Section section, RulesTable ruleModual)
            : base(value, enabled, optionType, ruleModual) => Section = section;

        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            if (_BeforeValueChangeRule is AbstractLEDStrip_SectionRule<T> rule)
                rule.Section = Section;

            base.OnBeforeValueChanged(exValue, value);
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            if (_OnValueChangeRule is AbstractLEDStrip_SectionRule<T> rule)
                rule.Section = Section;

            base.OnValueChanged(exValue, value);
        }
    }

    /// <summary>
    /// Derives from RuleOption rather than ListRuleOption, so it has no list of allowed values; it
    /// passes its action source to both rules.
    /// </summary>
    public class RuleOption_ActionSource<T> : RuleOption<T>
    {
        public ActionSource Source { get; }

        internal RuleOption_ActionSource(T value, bool enabled, ItemType optionType, ActionSource source, RulesTable rulesTable)
            : base(value, enabled, optionType, rulesTable) => Source = source;

        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            if (_BeforeValueChangeRule is AbstractActionSourceRule<T> rule)
                rule.Source = Source;

            base.OnBeforeValueChanged(exValue, value);
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            if (_OnValueChangeRule is AbstractActionSourceRule<T> rule)
                rule.Source = Source;

            base.OnValueChanged(exValue, value);
        }
    }
}
