/*
 * Emits M_QCI_End with FirmwareApi.FG, the same command StepSystemFunctionJumpLabel emits after
 * starting a BG path's label from FG. validate adds no error.
 */
using System;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	class StepSystemFunctionIntRet : StepSystemFunction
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
				new NyasmCommand("M_QCI_End", new INyasmExpression[] {FirmwareApi.FG});
		}
	}
}
