/*
 * Matches R > n where R is an 8-bit register and n a number. Codegen emits M_QCI_JmpVarGtDat with
 * FirmwareApi.Var8Bit, FBG, the register, the number and the converted TruePath.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
	internal class Reg8GreaterDataCondition : AbstractBinaryOperandCondition
	{
		public override bool SupportsNY4plus => true;
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			// Only the register-first form matches. Swapping n > R would reverse the relation, so
			// this class does not accept that form.
			return expr is BinaryGreaterExpression comparison
				&& (comparison.Op1.Type == SymbolType.Reg8 && comparison.Op2.Type == SymbolType.Num);
		}
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			var comparison = expr as BinaryGreaterExpression;
			// Keeps the written order, which is already register then number.
			return new Reg8GreaterDataCondition { Op1 = comparison.Op1, Op2 = comparison.Op2 };
		}
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_JmpVarGtDat", new NyasmExpressionCollection()
				.Add(FirmwareApi.Var8Bit, FBG, CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op2.NumberValue))
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath)));
		}
	}
}
