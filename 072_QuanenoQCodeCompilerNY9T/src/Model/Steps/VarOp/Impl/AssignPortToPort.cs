/*
 * Compiles a port-to-port copy into one Px_Py Nyasm command, with the target port first and the
 * source port second. It adds no validation of its own.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignPortToPort : AbstractSingleOperandAssignCommand
	{
		protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.PORT;

		protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.PORT;

		public override INyasmCode Codegen(System.IServiceProvider provider)
		{
			return new NyasmCommand("Px_Py", CodegenHelper.AsExpression(TargetOp.PortValue), CodegenHelper.AsExpression(SourceOp.PortValue));
		}
	}
}
