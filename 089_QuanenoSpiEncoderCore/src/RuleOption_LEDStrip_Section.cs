/*
 * Adds an LED strip section to a rule option. When the rule is an LED-strip section rule of the
 * matching type, it gets this section before the base hook sets its values and calls Excuse.
 */
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class RuleOption_LEDStrip_Section<T> : RuleOption<T>
    {
        public LEDStrip_Section Section { get; }

        internal RuleOption_LEDStrip_Section(T value, bool enabled, ItemType optionType, LEDStrip_Section section, RulesTable ruleModual)
            : base(value, enabled, optionType, ruleModual)
        {
            this.Section = section;
        }

        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            // The section must be set before base runs Excuse. If the cast fails, the rule runs
            // without a section, or is skipped when it is not an AbstractRule.
            AbstractLEDStrip_SectionRule<T> beforeValueChangeRule = this._BeforeValueChangeRule as AbstractLEDStrip_SectionRule<T>;

            if (beforeValueChangeRule != null)
            {
                beforeValueChangeRule.Section = this.Section;
            }

            base.OnBeforeValueChanged(exValue, value);
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            AbstractLEDStrip_SectionRule<T> onValueChangeRule = this._OnValueChangeRule as AbstractLEDStrip_SectionRule<T>;

            if (onValueChangeRule != null)
            {
                onValueChangeRule.Section = this.Section;
            }

            base.OnValueChanged(exValue, value);
        }
    }
}
