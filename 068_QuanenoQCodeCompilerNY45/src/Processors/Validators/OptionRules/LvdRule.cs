/*
 * Applies only when the body's series value is 0x4007. For such a body, a set LVD time outside 0
 * to 512 inclusive is reported with the allowed range in milliseconds.
 */
using Quaneno.Core;


namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules
{
	class LvdRule : IOptionValidateRule
	{
		const int LvdSeriesId = 0x4007;

		public void Validate(IErrorCollect ec, Model.QCodeOption option)
		{
			if ((int)option.Body.Series != LvdSeriesId)
			{
				return;
			}

			if (option.IsOptionSet(OptionId.LvdTime))
			{
				var lvdTime = (int)option.GetValue(OptionId.LvdTime);
				if (lvdTime < 0 || lvdTime > 512)
				{
					ec.Add(option.GetOptionLocation(OptionId.LvdTime), QCodeErrorId.VALUE_MUST_X, "0 ~ 512ms");
				}
			}
		}
	}
}
