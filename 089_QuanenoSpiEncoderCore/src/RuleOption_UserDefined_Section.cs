/*
 * Adds a user-defined section to a rule option. When the rule is a user-defined section rule for
 * the same T and V, it gets the section before the base hook sets its values and calls Excuse.
 */
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class RuleOption_UserDefined_Section<T, V> : RuleOption<T> where V : Abstract_UserDefined_Section<V>
    {
        public Abstract_UserDefined_Section<V> Section { get; }

        internal RuleOption_UserDefined_Section(T value, bool enabled, ItemType optionType, Abstract_UserDefined_Section<V> section, RulesTable ruleModual) : base(value, enabled, optionType, ruleModual)
        {
            this.Section = section;
        }

        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            // The rule type must match both T and V; any other rule gets no section.
            var beforeValueChangeRule = this._BeforeValueChangeRule as AbstractUserDefined_SectionRule<T, V>;

            if (beforeValueChangeRule != null)
            {
                beforeValueChangeRule.Section = this.Section;
            }

            base.OnBeforeValueChanged(exValue, value);
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            var onValueChangeRule = this._OnValueChangeRule as AbstractUserDefined_SectionRule<T, V>;

            if (onValueChangeRule != null)
            {
                onValueChangeRule.Section = this.Section;
            }

            base.OnValueChanged(exValue, value);
        }
    }
}
