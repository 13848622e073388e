/*
 * Contract for one check run against an IQCodeVoiceFile, given an IErrorCollect and service
 * provider.
 */
using System;

namespace Quaneno.QCode.Compiler.NY6.Validators.VoiceFileRules
{
	interface IVoiceValidateRule
	{
		void Validate(IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile voice);
	}
}
