/*
 * Asks a body support checker from the service provider how well the selected body is supported,
 * then reports a warning for partial support or an error naming NYASM for no support. With no body
 * selected the rule stops before querying, and any other status adds nothing.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using System;


namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules
{
	class BodySupportValidateRule : IOptionValidateRule
	{
		IServiceProvider provider;

		public BodySupportValidateRule(IServiceProvider provider)
		{
			this.provider = provider;
		}

		public void Validate(IErrorCollect ec, Model.QCodeOption option)
		{
			var srv = provider.GetService<IIcBodySupportChecker>();
			var body = option.Body;
			if (body == null)
			{
				return;
			}

			var supportStatus = srv.GetSupportStatus(body.Id);

			switch (supportStatus)
			{
				case IcSupportType.PartialSupport: ec.Add(option.GetOptionLocation(OptionId.Body), QCodeWarningId.BODY_X_PARTIAL_SUPPORT, body.Id.ToString()); break;
				case IcSupportType.NotSupport: ec.Add(option.GetOptionLocation(OptionId.Body), QCodeErrorId.BODY_X_NOT_SUPPORT_BY_Y, body.Id.ToString(), "NYASM"); break;
			}
		}
	}
}
