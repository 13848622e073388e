/*
 * Requires the three RFC options to be set together. If any of carrier frequency, port or TX
 * module current is set, each missing one is reported at the option section's location.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
	class RfcValidateRule : IOptionValidateRule
	{
		IServiceProvider provider;
		public RfcValidateRule(IServiceProvider provider)
		{
			this.provider = provider;
		}

		public void Validate(IErrorCollect ec, QCodeOption option)
		{
			var ids = new[] { OptionId.RFC_CARRIER_FREQUENCY, OptionId.RFC_PORT, OptionId.RFC_TX_MODULE_CURRENT };
			if (ids.Any(o => option.IsOptionSet(o)))
			{
				// The program is fetched from the provider only when a report may be needed.
				var prog = provider.GetService<IQCodeProgram>();
				foreach (var item in ids.Where(o => !option.IsOptionSet(o)))
				{
					ec.Add(prog.GetSectionLocation(SectionId.OPTION), QCodeErrorId.ReservedOptionNotSet, item.QcText());
				}
			}
		}
	}
}
