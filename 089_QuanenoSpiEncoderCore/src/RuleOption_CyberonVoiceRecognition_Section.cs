/*
 * Adds a Cyberon voice-recognition section to a rule option. When the rule is a section rule of
 * the matching type, it gets this section before the base hook sets its values and calls Excuse.
 */
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class RuleOption_CyberonVoiceRecognition_Section<T> : RuleOption<T>
    {
        public CyberonVoiceRecognition_Section Section { get; }

        internal RuleOption_CyberonVoiceRecognition_Section(T value, bool enabled, ItemType optionType, CyberonVoiceRecognition_Section section, RulesTable ruleModual) : base(value, enabled, optionType, ruleModual)
        {
            this.Section = section;
        }

        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            // The section is assigned before the base call, so the rule already has it when it
            // runs. Rules of any other type get no section.
            var beforeValueChangeRule = this._BeforeValueChangeRule as AbstractCyberonVoiceRecognition_SectionRule<T>;

            if (beforeValueChangeRule != null)
            {
                beforeValueChangeRule.Section = this.Section;
            }

            base.OnBeforeValueChanged(exValue, value);
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            var onValueChangeRule = this._OnValueChangeRule as AbstractCyberonVoiceRecognition_SectionRule<T>;

            if (onValueChangeRule != null)
            {
                onValueChangeRule.Section = this.Section;
            }

            base.OnValueChanged(exValue, value);
        }
    }
}
