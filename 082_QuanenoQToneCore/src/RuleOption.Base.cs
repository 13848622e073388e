/*
 * Builds options whose value changes run rules taken from the shared rule table by item type. The
 * Value setter calls the before-change rule, stores the value, then calls the after-change rule.
 * Each rule receives the old value, the new value and this option through AbstractRule<T>
 * properties, and runs only when RuleEnable is true. Subclasses put extra context on the rule,
 * such as a pin, a page flag or a section, before calling these base hooks. ReLoadValue forces
 * bound views to refresh without running any rules.
 */
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Rules;

namespace Quaneno.QTone.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.QTone.Core.Factory;
    using System;
    using System.Linq;

    public class RuleOption<T> : BaseOption<T>
    {
        protected IRule OnValueChangeRule { get; }
        protected IRule BeforeValueChangeRule { get; }

        protected ItemType OptionType { get; }
        protected internal bool RuleEnable { get; }

        internal RuleOption(T value, bool enabled, ChipSeries series, ItemType optionType, RulesTable ruleTable, bool ruleEnable = true) : base(value, enabled, OptionFactory.GetOptionText(series, optionType))
        {
            RuleEnable = ruleEnable;
            Series = series;
            OptionType = optionType;
            Text = OptionFactory.GetOptionText(series, optionType);

            // Rules are looked up once at construction; a later change to the table does not reach
            // this option.
            OnValueChangeRule = ruleTable.GetOnValueChangeRule(optionType);
            BeforeValueChangeRule = ruleTable.GetBeforeValueChangeRule(optionType);
        }

        /// <summary>
        /// Language changed event
        /// </summary>
        internal override void LanguageChange()
        {
            Text = OptionFactory.GetOptionText(Series, OptionType);
        }

        public override T Value
        {
            get => _value;
            set
            {
                // A null value always passes this check, so assigning null again still runs both
                // rules. An equal non-null value, such as Mid over Mid, changes nothing and runs
                // no rule.
                if (value is null || !value.Equals(_value))
                {
                    T exValue = _value;

                    // Value before change
                    OnBeforeValueChanged(exValue, value);

                    _value = value;

                    // Value after change
                    OnValueChanged(exValue, _value);
                }
            }
        }
        public override bool Enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;

                _enabled = value;
                OnEnabledChanged();
            }
        }

        /// <summary>
        /// Rule run before selected value changed.
        /// </summary>
        /// <param name="exValue"></param>
        /// <param name="value"></param>
        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            // Rules that are not AbstractRule<T> for this same T are never run by this option.
            if (BeforeValueChangeRule is AbstractRule<T> abstractRule && RuleEnable)
            {
                abstractRule.ExValue = exValue;
                abstractRule.Value = value;
                abstractRule.Option = this;
                BeforeValueChangeRule.Excuse();
            }

            base.OnBeforeValueChanged(exValue, value);
        }

        /// <summary>
        /// Rule run after selected value changed.
        /// </summary>
        /// <param name="exValue"></param>
        /// <param name="value"></param>
        protected override void OnValueChanged(T exValue, T value)
        {
            if (OnValueChangeRule is AbstractRule<T> abstractRule && RuleEnable)
            {
                abstractRule.ExValue = exValue;
                abstractRule.Value = value;
                abstractRule.Option = this;
                OnValueChangeRule.Excuse();
            }

            base.OnValueChanged(exValue, value);
        }

        /// <summary>
        /// Change to other value to reload value
        /// </summary>
        internal void ReLoadValue()
        {
            // Writes the field directly, so no rules run. For an enum {Low, Mid, High} holding
            // Mid, it raises a change with Low, then restores Mid and raises again. A
            // single-member enum skips the loop and raises one notification. Non-enum types do
            // nothing.
            if (typeof(T).IsEnum)
            {
                T exValue = _value;

                foreach (T next in Enum.GetValues(typeof(T)).Cast<T>().Where(item => !exValue.Equals(item)))
                {
                    _value = next;
                    OnPropertyChanged(nameof(Value));
                    break;
                }

                _value = exValue;
                OnPropertyChanged(nameof(Value));
            }
        }
    }
}
