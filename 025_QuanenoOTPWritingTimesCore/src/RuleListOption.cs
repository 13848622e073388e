/*
 * Extends RuleOption with a dictionary of choices from OptionFactory.GetList, each wrapped in its
 * own BaseOption for its display text; a null list leaves the dictionary empty, and a duplicate
 * item keeps only its last wrapper.
 */
using Quaneno.OTP_Writing_Times.Core.Factory;
using Quaneno.OTP_Writing_Times.Core.Rules;
using Quaneno.OTP_Writing_Times.Core.Service;
using Quaneno.Util;

namespace Quaneno.OTP_Writing_Times.Core
{
	public class RuleListOption<T> : RuleOption<T>
	{
		public ObservableDictionary<T, BaseOption<T>> List { get; internal set; }

		internal RuleListOption(T value, bool enabled, ItemType optionType, RulesTable rulesTable) : base(value, enabled, optionType, rulesTable)
		{
			var optionList = OptionFactory.GetList<T>(optionType);
			List = new ObservableDictionary<T, BaseOption<T>>();

			if (optionList == null)
				return;

			foreach (var item in optionList)
			{
				List[item] = new BaseOption<T>(item, true);
			}
		}

		protected internal override void LanguageChange()
		{
			base.LanguageChange();

			foreach (var data in List)
			{
				data.Value.LanguageChange();
			}
		}
	}
}
