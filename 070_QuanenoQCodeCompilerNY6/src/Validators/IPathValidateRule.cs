/*
 * Contract for one check run against an IQCodePath, given an IErrorCollect and service provider.
 */
using System;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
	interface IPathValidateRule
	{
		void ValidatePath(IQCodePath path, IErrorCollect ec, IServiceProvider provider);
	}
}
