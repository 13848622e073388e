/*
 * Compiles an assignment of a constant to a whole port into one Px_Data Nyasm command, with the
 * port first and the constant second. The constant's range is checked first.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignDataToPort : AbstractSingleOperandAssignCommand
	{
		protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.PORT;

		protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.NUMBER;

		public override void Validate(IErrorCollect ec, System.IServiceProvider provider)
		{
			// The constant must be a NUMBER from 0 to 15, so a value such as 16 is reported as an
			// error.
			ParameterRules.Apply(ParameterRules.Range(NY9TParameterRules.OfNY9TType(NY9TSymbolType.NUMBER), 0, 15), SourceOp).PopulateTo(ec);
		}

		public override INyasmCode Codegen(System.IServiceProvider provider)
		{
			return new NyasmCommand("Px_Data", CodegenHelper.AsExpression(TargetOp.PortValue), CodegenHelper.AsExpression(SourceOp.NumberValue));
		}
	}
}
