/*
 * Adds a Success flag, starting true, to a RuleOption; this class itself never changes it.
 */
using Quaneno.OTP_Writing_Times.Core.Rules;

namespace Quaneno.OTP_Writing_Times.Core
{
	public class ValidationRuleOption<T> : RuleOption<T>
	{
		public BaseOption<bool> Success { get; } = new BaseOption<bool>(true, true);

		internal ValidationRuleOption(T value, bool enabled, ItemType optionType, RulesTable ruleTable, bool allwaysChange = false)
			: base(value, enabled, optionType, ruleTable, allwaysChange) { }
	}
}
