/*
 * Extends BaseOption so that changing Value runs rules from the shared rule table. One rule runs
 * before the new value is stored and one after, and each receives the old value, the new value and
 * this option. Both rules are looked up by the option's ItemType when the option is built. They
 * run only if they are AbstractRule<T> and RuleEnable is true; the base change handlers run in
 * every case.
 */
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Rules;
using System;

namespace Quaneno.QSpeech.Core
{
    public class RuleOption<T> : BaseOption<T>
    {
        #region nested properties
        protected IRule OnValueChangeRule { get; }
        protected IRule BeforeValueChangeRule { get; }

        protected internal ItemType OptionType { get; }

        protected internal bool RuleEnable { get; }
        #endregion

        internal RuleOption(T value, bool enabled, ChipSeries series, ItemType optionType, RulesTable ruleTable, bool ruleEnable = true) :
            base(value, enabled, OptionFactory.GetOptionText(series, optionType))
        {
            RuleEnable = ruleEnable;
            Series = series;
            OptionType = optionType;
            Text = OptionFactory.GetOptionText(series, optionType);

            OnValueChangeRule = ruleTable.GetOnValueChangeRule(optionType);
            BeforeValueChangeRule = ruleTable.GetBeforeValueChangeRule(optionType);
        }


        public override T Value
        {
            get { return _value; }
            set
            {
                // A null assignment always passes this check, so setting null twice still runs
                // both rules; any non-null value equal to the current one is ignored.
                if (value == null || !value.Equals(_value))
                {
                    var exValue = _value;
                    // The before-rule runs while _value still holds the old value, and the
                    // after-rule runs once the new one is stored.
                    OnBeforeValueChanged(exValue, value);
                    _value = value;
                    OnValueChanged(exValue, _value);
                }
            }
        }

        public override bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;

                _enabled = value;

                OnEnabledChanged();
            }
        }

        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            // The rule instance comes from the table, so its ExValue, Value and Option are filled
            // in right before each run rather than once.
            if (BeforeValueChangeRule is AbstractRule<T> rule && RuleEnable)
            {
                rule.ExValue = exValue;
                rule.Value = value;
                rule.Option = this;
                BeforeValueChangeRule.Excuse();
            }
            base.OnBeforeValueChanged(exValue, value);
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            if (OnValueChangeRule is AbstractRule<T> rule && RuleEnable)
            {
                rule.ExValue = exValue;
                rule.Value = value;
                rule.Option = this;
                OnValueChangeRule.Excuse();
            }
            base.OnValueChanged(exValue, value);
        }

        internal override void LanguageChange()
        {
            Text = OptionFactory.GetOptionText(Series, OptionType);
        }
    }
}
