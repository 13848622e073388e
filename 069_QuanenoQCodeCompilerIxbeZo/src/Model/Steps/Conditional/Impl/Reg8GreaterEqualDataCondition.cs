/*
 * Matches R >= n where R is an 8-bit register and n a number. Codegen emits M_QCI_JmpVarGeqDat
 * with FirmwareApi.Var8Bit, FBG, the register, the number and the converted TruePath.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
	internal class Reg8GreaterEqualDataCondition : AbstractBinaryOperandCondition
	{
		public override bool SupportsNY4plus => true;
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			// The register must be on the left. The form n >= R is not matched here, because
			// swapping it would change the comparison.
			return expr is BinaryGreaterOrEqualExpression comparison
				&& (comparison.Op1.Type == SymbolType.Reg8 && comparison.Op2.Type == SymbolType.Num);
		}
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			var comparison = expr as BinaryGreaterOrEqualExpression;
			// Operands are kept in written order, so Op1 is the register Codegen reads.
			return new Reg8GreaterEqualDataCondition { Op1 = comparison.Op1, Op2 = comparison.Op2 };
		}
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_JmpVarGeqDat", new NyasmExpressionCollection()
				.Add(FirmwareApi.Var8Bit, FBG, CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op2.NumberValue))
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath)));
		}
	}
}
