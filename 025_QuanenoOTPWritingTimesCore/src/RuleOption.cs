/*
 * Option whose changes run rule objects taken from a RulesTable by its ItemType: the before-change
 * rule runs ahead of BeforeValueChanged and the on-change rule ahead of PropertyChanged and
 * ValueChanged. Its Text is the label for the option type rather than text derived from the value.
 */
using Quaneno.OTP_Writing_Times.Core.Factory;
using Quaneno.OTP_Writing_Times.Core.Rules;
using Quaneno.OTP_Writing_Times.Core.Service;

namespace Quaneno.OTP_Writing_Times.Core
{
	public class RuleOption<T> : BaseOption<T>
	{
		protected IRule OnValueChangeRule { get; set; }

		protected IRule BeforeValueChangeRule { get; set; }

		protected bool AllwaysChange { get; set; }

		internal ItemType OptionType { get; }

		internal RuleOption(T value, bool enabled, ItemType optionType, RulesTable ruleTable, bool allwaysChange = false)
			: base(value, enabled, OptionFactory.GetOptionText(optionType))
		{
			AllwaysChange = allwaysChange;
			OptionType = optionType;
			OnValueChangeRule = ruleTable.GetOnValueChangeRule(optionType);
			BeforeValueChangeRule = ruleTable.GetBeforeValueChangeRule(optionType);
		}

		public override T Value
		{
			get
			{
				return _value;
			}

			set
			{
				// Unlike BaseOption, null values are accepted and AllwaysChange forces the change
				// path even for an equal value; Text is not refreshed here.
				if (AllwaysChange || value == null || !value.Equals(this._value))
				{
					var exValue = _value;
					OnBeforeValueChanged(exValue, value);
					_value = value;
					OnValueChanged(exValue, _value);
				}
			}
		}

		protected override void OnBeforeValueChanged(T exValue, T value)
		{
			// A rule runs only if it is an AbstractRule of the same T; it receives the old value,
			// the new value and this option before Excuse is called.
			if (BeforeValueChangeRule is AbstractRule<T> beforeValueChangeRule)
			{
				beforeValueChangeRule.ExValue = exValue;
				beforeValueChangeRule.Value = value;
				beforeValueChangeRule.Option = this;
				beforeValueChangeRule.Excuse();
			}

			base.OnBeforeValueChanged(exValue, value);
		}

		protected override void OnValueChanged(T exValue, T value)
		{
			if (OnValueChangeRule is AbstractRule<T> onValueChangeRule)
			{
				onValueChangeRule.ExValue = exValue;
				onValueChangeRule.Value = value;
				onValueChangeRule.Option = this;
				onValueChangeRule.Excuse();
			}

			base.OnValueChanged(exValue, value);
		}

		internal virtual void ChangeRuleTable(RulesTable ruleTable)
		{
			OnValueChangeRule = ruleTable.GetOnValueChangeRule(OptionType);
			BeforeValueChangeRule = ruleTable.GetBeforeValueChangeRule(OptionType);
		}

		protected internal override void LanguageChange()
		{
			Text = OptionFactory.GetOptionText(OptionType);
		}
	}
}
