/*
 * Reports an error when a set client name fails the name validator, passing the characters
 * backslash, slash, equals and double quote, joined by spaces, as the message argument.
 */
using Quaneno.Tools;
using System.Linq;


namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules
{
	class ClientRule : IOptionValidateRule
	{
		public void Validate(IErrorCollect ec, Model.QCodeOption option)
		{
			if (!option.IsOptionSet(OptionId.Client))
			{
				return;
			}

			if (NyasmClientNameValidator.Validate(option.Client))
			{
				return;
			}

			ec.Add(option.GetOptionLocation(OptionId.Client), QCodeErrorId.CLIENT_NAME_NOT_SUPPORT_X, string.Join(" ", "\\/=\"".Select(c => c.ToString())));
		}
	}
}
