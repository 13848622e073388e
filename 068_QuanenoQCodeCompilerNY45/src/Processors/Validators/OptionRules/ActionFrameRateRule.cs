/*
 * Checks the action frame rate option only when it is set, and records a non-standard warning at
 * the option's location when its integer value lies between 4 and 60 inclusive.
 */
namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules
{
	class ActionFrameRateRule : IOptionValidateRule
	{
		public void Validate(IErrorCollect ec, Model.QCodeOption option)
		{
			if (option.IsOptionSet(OptionId.ActionFrameRate))
			{
				var mf = (int)option.GetValue(OptionId.ActionFrameRate);
				if (mf >= 4 && mf <= 60)
				{
					ec.Add(option.GetOptionLocation(OptionId.ActionFrameRate), QCodeWarningId.AF_NON_STANDARD);
				}
			}
		}
	}
}
