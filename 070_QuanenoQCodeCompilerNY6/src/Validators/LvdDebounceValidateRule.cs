/*
 * Rejects a set LVD debounce value outside 0 to 1000 inclusive and reports the allowed interval in
 * milliseconds; an unset option is not checked.
 */
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
	class LvdDebounceValidateRule : IOptionValidateRule
	{
		public void Validate(IErrorCollect ec, QCodeOption option)
		{
			if (!option.IsOptionSet(OptionId.LvdDebounce)) return;

			int val = (int)option.GetValue(OptionId.LvdDebounce);
			if (val >= 0 && val <= 1000) return;

			ec.Add(option.Locations[OptionId.LvdDebounce], QCodeErrorId.OptionValueMustBeInInterval, "0 ~ 1000ms");
		}
	}

}
