/*
 * Wraps an option value with rules that run around each change. The constructor fetches a
 * before-change rule and an on-change rule for the item type from the rule table, or uses NullRule
 * when the table is null or returns null. Setting Value runs the before hook, stores the value and
 * then runs the on-change hook. Each hook passes the old value, the new value and the option
 * itself to its rule, calls Excuse, and then calls the base hook. ReloadValue runs both hooks
 * again on the current value, and ChangeRuleTable replaces both rules.
 */
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;
using System;

namespace Quaneno.SpiEncoder.Core
{
    public class RuleOption<T> : BaseOption<T>
    {
        internal ItemType OptionType { get; }
        protected IRule _OnValueChangeRule;
        protected IRule _BeforeValueChangeRule;

        public RuleOption(T value, bool enabled, ItemType optionType, RulesTable ruleTable) : base(value, enabled, OptionFactory.GetOptionText(optionType))
        {
            this.OptionType = optionType;
            this.Text = OptionFactory.GetOptionText(optionType);
            // With ?. and ??, a null table and a missing rule both end up as a NullRule.
            this._OnValueChangeRule = ruleTable?.GetOnValueChangeRule(optionType) ?? new NullRule();
            this._BeforeValueChangeRule = ruleTable?.GetBeforeValueChangeRule(optionType) ?? new NullRule();
        }

        public override T Value
        {
            get
            {
                return base._value;
            }

            set
            {
                try
                {
                    // A null value always gets through, with no equality or Verify check. A
                    // non-null value is stored only when it differs from the current one and
                    // Verify accepts it. For example, setting 5 when the value is already 5 fires
                    // no rule.
                    if ((value == null) || (value.Equals(base._value) == false && Verify(value) == true))
                    {
                        T exValue = base._value;
                        this.OnBeforeValueChanged(exValue, value);
                        this._value = value;
                        this.OnValueChanged(exValue, this._value);
                    }
                }
                catch (Exception ERR)
                {
                    // Any failure in Verify, a rule or a hook comes out as a plain Exception with
                    // only the original message; the original type and stack trace are lost.
                    throw new Exception(ERR.Message);
                }
            }
        }

        /// <summary>
        /// Accepts every value; subclasses override this to reject values before any rule runs.
        /// </summary>
        protected virtual bool Verify(T value) => true;

        public void ReloadValue()
        {
            try
            {
                // A non-null current value fires the rules again, with the old and new values
                // both set to it; a null value does nothing.
                if (this.Value != null)
                {
                    T exValue = base._value;
                    this.OnBeforeValueChanged(exValue, this.Value);
                    this._value = this.Value;
                    this.OnValueChanged(exValue, this._value);
                }
            }
            catch (Exception ERR)
            {
                throw new Exception(ERR.Message);
            }
        }

        public override bool Enabled
        {
            get
            {
                return base._enabled;
            }
            set
            {
                try
                {
                    // Setting the same state returns early, so OnEnabledChanged fires only on a
                    // real change.
                    if (this._enabled == value)
                        return;
                    this._enabled = value;
                    this.OnEnabledChanged();
                }
                catch (Exception ERR)
                {
                    throw new Exception(ERR.Message);
                }
            }
        }

        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            try
            {
                // The rule runs only if it is an AbstractRule of this option's value type. A
                // NullRule or a rule of another type is skipped, but the base hook still runs.
                AbstractRule<T> abstractRule = this._BeforeValueChangeRule as AbstractRule<T>;
                if (abstractRule != null)
                {
                    // The same rule instance is reused for every change, so its inputs must be set
                    // just before Excuse.
                    abstractRule.ExValue = exValue;
                    abstractRule.Value = value;
                    abstractRule.Option = this;

                    abstractRule.Excuse();
                }

                base.OnBeforeValueChanged(exValue, value);
            }
            catch (Exception ERR)
            {
                throw new Exception(ERR.Message);
            }
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            try
            {
                AbstractRule<T> abstractRule = this._OnValueChangeRule as AbstractRule<T>;
                if (abstractRule != null)
                {
                    abstractRule.ExValue = exValue;
                    abstractRule.Value = value;
                    abstractRule.Option = this;

                    abstractRule.Excuse();
                }

                base.OnValueChanged(exValue, value);
            }
            catch (Exception ERR)
            {
                throw new Exception(ERR.Message);
            }

        }

        internal void ChangeRuleTable(RulesTable ruleTable)
        {
            // Unlike the constructor, there is no NullRule fallback: a null table leaves both
            // fields null. The hooks still work, because the as cast of null yields null and the
            // rule is skipped.
            this._OnValueChangeRule = ruleTable?.GetOnValueChangeRule(this.OptionType);
            this._BeforeValueChangeRule = ruleTable?.GetBeforeValueChangeRule(this.OptionType);
        }

        public override void LanguageChange()
        {
            // Fetches Text again from the factory for the current item type.
            this.Text = OptionFactory.GetOptionText(this.OptionType);
        }
    }
}
