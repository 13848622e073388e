/*
 * Adds rule context for a pin or a section before delegating to RuleOption's before- and
 * after-change handling, so the rule sees which pin, page or section the changed option belongs
 * to.
 */
namespace Quaneno.QTone.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.QTone.Core.Collection;
    using Quaneno.QTone.Core.Factory;
    using Quaneno.QTone.Core.Rules;

    public class RuleOption_PinSentenceRange<T> : RuleOption_SentenceRange<T>
    {
        public PinType Pin
        {
            get;
        }

        internal RuleOption_PinSentenceRange(T value, bool enabled, ChipSeries series, PinType pin, ItemType itemType, RulesTable ruleTable, bool isMode2 = false, bool ruleEnable = true) : base(value, enabled, series, itemType, ruleTable, isMode2, ruleEnable)
        {
            Pin = pin;
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            // When the after-change rule is not an AbstractPinRule<T>, base is not called, so
            // neither that rule nor the inherited change handling runs.
            if (OnValueChangeRule is AbstractPinRule<T> abstractPinRule)
            {
                abstractPinRule.Pin = Pin;
                abstractPinRule.IsMode2 = IsMode2;

                // RuleOption_SentenceRange does not overwrite Pin for this subclass, so the pin
                // set here reaches the rule.
                base.OnValueChanged(exValue, value);
            }
        }
    }

    public class RuleOption_Section<T> : RuleOption<T>
    {
        public NY2Section Section { get; }

        internal RuleOption_Section(T value, bool enabled, ChipSeries series, ItemType optionType, NY2Section section, RulesTable ruleModual, bool ruleEnable = true) : base(value, enabled, series, optionType, ruleModual, ruleEnable)
        {
            Section = section;
        }

        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            // The section is set on the before and after rules alike, since the two may be
            // different rule objects.
            if(BeforeValueChangeRule is AbstractSectionRule<T> abstractSectionRule)
            {
                abstractSectionRule.Section = Section;
            }

            base.OnBeforeValueChanged(exValue, value);
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            if (OnValueChangeRule is AbstractSectionRule<T> abstractSectionRule)
            {
                abstractSectionRule.Section = Section;
            }

            base.OnValueChanged(exValue, value);
        }
    }
}
