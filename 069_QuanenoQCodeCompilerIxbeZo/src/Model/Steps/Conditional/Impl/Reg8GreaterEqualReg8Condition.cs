/*
 * Matches R1 >= R2 between two 8-bit registers. Codegen emits M_QCI_JmpVarGeqVar with
 * FirmwareApi.Var8Bit, FBG, both register values in written order, and the converted TruePath.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
	internal class Reg8GreaterEqualReg8Condition : AbstractBinaryOperandCondition
	{
		public override bool SupportsNY4plus => true;
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			return expr is BinaryGreaterOrEqualExpression comparison
				&& (comparison.Op1.Type == SymbolType.Reg8 && comparison.Op2.Type == SymbolType.Reg8);
		}
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			var comparison = expr as BinaryGreaterOrEqualExpression;
			// The order must be preserved because >= is not symmetric. For R1 >= R2, Op1 is R1 and
			// Op2 is R2.
			return new Reg8GreaterEqualReg8Condition { Op1 = comparison.Op1, Op2 = comparison.Op2 };
		}
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			// Op1's register is passed before Op2's, matching the left and right sides of the
			// comparison.
			return new NyasmCommand("M_QCI_JmpVarGeqVar", new NyasmExpressionCollection()
				.Add(FirmwareApi.Var8Bit, FBG, CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op2.RegisterValue))
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath)));
		}
	}
}
