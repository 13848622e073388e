/*
 * Matches an equality test between an 8-bit register and a number, written in either order.
 * Codegen emits M_QCI_JmpVarEquDat with FirmwareApi.Var8Bit, FBG, the register, the number, the
 * converted TruePath, and a trailing FirmwareApi.NotRandom group.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
	internal class Reg8EqualDataCondition : AbstractBinaryOperandCondition
	{
		public override bool SupportsNY4plus => true;
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			return expr is BinaryEqualExpression comparison
				&& (comparison.Op1.Type == SymbolType.Reg8 && comparison.Op2.Type == SymbolType.Num
					|| comparison.Op1.Type == SymbolType.Num && comparison.Op2.Type == SymbolType.Reg8);
		}
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			var comparison = expr as BinaryEqualExpression;
			// Puts the register in Op1. For 5 == R, Op1 becomes R and Op2 becomes 5.
			if (comparison.Op1.Type == SymbolType.Reg8)
				return new Reg8EqualDataCondition { Op1 = comparison.Op1, Op2 = comparison.Op2 };
			else
				return new Reg8EqualDataCondition { Op1 = comparison.Op2, Op2 = comparison.Op1 };
		}
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			// Unlike the other conditions, this one appends a third group holding
			// FirmwareApi.NotRandom after the path parameter.
			return new NyasmCommand("M_QCI_JmpVarEquDat", new NyasmExpressionCollection()
				.Add(FirmwareApi.Var8Bit, FBG, CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op2.NumberValue))
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath))
				.Add(FirmwareApi.NotRandom));
		}
	}
}
