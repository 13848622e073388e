/*
 * Emits one M_QCI_BtIntEn command and records no configuration flag. validate obtains the error
 * service but never adds to it, and no forbidden path types are declared.
 */
using System;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	class StepSystemFunctionIntOn : StepSystemFunction
	{
		public override void collectInformation(IServiceProvider provider)
		{
		}
		
		public override void validate(IServiceProvider provider)
		{
			IErrorCollect errorService = provider.GetService<IErrorCollect>();
		}
		
		public override INyasmCode codegen(IServiceProvider provider)
		{
			return
				new NyasmCommand("M_QCI_BtIntEn");
		}
	}
}
