/*
 * Provides two rule options that carry a section. One holds any ISection; the other holds a
 * section of type K. In both, each hook hands the section to a section rule of the matching type
 * before the base hook sets the old value, new value and option and calls Excuse.
 */
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class RuleOption_Section<T> : RuleOption<T>
    {
        public ISection Section { get; }

        internal RuleOption_Section(T value, bool enabled, ItemType optionType, ISection section, RulesTable ruleModual):base(value,enabled,optionType, ruleModual)
        {
            this.Section = section;
        }
        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            // This cast matches only AbstractSectionRule with the single value type. Other rule
            // types keep whatever section they already had.
            AbstractSectionRule<T> beforeValueChangeRule = this._BeforeValueChangeRule as AbstractSectionRule<T>;

            if (beforeValueChangeRule != null)
            {
                beforeValueChangeRule.Section = this.Section;
            }

            base.OnBeforeValueChanged(exValue, value);
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            AbstractSectionRule<T> onValueChangeRule = this._OnValueChangeRule as AbstractSectionRule<T>;

            if (onValueChangeRule != null)
            {
                onValueChangeRule.Section = this.Section;
            }

            base.OnValueChanged(exValue, value);
        }
    }

    /// <summary>
    /// K is tied to AbstractSection of itself, so both the section and the cast rule type name the
    /// exact section class.
    /// </summary>
    public class RuleOption_Section<T, K> : RuleOption<T> where K : AbstractSection<K>
    {
        public K Section { get; }

        internal RuleOption_Section(T value, bool enabled, ItemType optionType, K section, RulesTable ruleModual) : base(value, enabled, optionType, ruleModual)
        {
            this.Section = section;
        }
        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            // A rule made for a different K fails this cast and gets no section, though it may
            // still run in the base hook.
            AbstractSectionRule<T,K> beforeValueChangeRule = this._BeforeValueChangeRule as AbstractSectionRule<T,K>;

            if (beforeValueChangeRule != null)
            {
                beforeValueChangeRule.Section = this.Section;
            }

            base.OnBeforeValueChanged(exValue, value);
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            AbstractSectionRule<T,K> onValueChangeRule = this._OnValueChangeRule as AbstractSectionRule<T,K>;

            if (onValueChangeRule != null)
            {
                onValueChangeRule.Section = this.Section;
            }

            base.OnValueChanged(exValue, value);
        }


    }
}
